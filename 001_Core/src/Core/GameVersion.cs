/*
 * Wraps a version string in its own type that converts implicitly back to string; a default value
 * converts to null.
 */
namespace Core
{
    public struct GameVersion
    {
        private readonly string version;

        public GameVersion(string version)
        {
            this.version = version;
        }

        public static implicit operator string(GameVersion obj)
        {
            return obj.version;
        }
    }
}
