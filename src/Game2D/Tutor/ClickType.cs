namespace Game2D.Tutor
{
    /// <summary>
    /// The tap each tutorial step waits for.
    /// </summary>
    public enum ClickType
    {
        generateMission,
        showMission
    }
}
