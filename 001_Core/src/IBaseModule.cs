/// <summary>
/// A game module, registered in GameEngine under its interface type. Initialize runs once every
/// module is registered.
/// </summary>
public interface IBaseModule
{
    void Initialize();
    void Dispose();
}
