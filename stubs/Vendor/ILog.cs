// Stand-in for the vendor logger's ILog: the type only, until the device SDK stand-in brings it with LogManager.
namespace LEGO.SiCP.Logger
{
    public interface ILog { }
}
