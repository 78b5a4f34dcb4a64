namespace XELibrary
{
    /// <summary>
    /// Transition state of a screen.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
