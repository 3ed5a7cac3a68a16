namespace Modules.Cheat
{
    /// <summary>
    /// Registry of cheats by category, and the panel that lists them.
    /// </summary>
    public interface ICheatModule : IBaseModule
    {
        void AddCheat(CheatInfo cheat);
        void SwitchCategory(int direction);
        CheatCategory GetCheatList();
        void ToggleCheatPanel();
    }
}
