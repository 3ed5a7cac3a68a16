/*
 * Describes one file to transfer: its source, destination, expected checksum and size in bytes.
 * The constructor sets all four, and they cannot be changed from outside the class.
 */
namespace Torrotor.Unity.AssetBundle.Updater
{
    public class DownloadFileInfo
    {
        public DownloadFileInfo(string source, string destination, string checksum, uint fileSize)
        {
            Source = source;
            Destination = destination;
            Checksum = checksum;
            FileSize = fileSize;
        }

        public string Checksum { get; private set; }
        public string Destination { get; private set; }
        public uint FileSize { get; private set; }
        public string Source { get; private set; }
    }
}
