namespace RhinoMocks
{
    /// <summary>
    /// The order is fixed: BusterSelector casts 0 to 4 to the five busters, and Sheltoon comes
    /// last so that the selector never offers it.
    /// </summary>
    public enum BusterTypes
    {
        Star,
        Snip,
        Bubble,
        Acid,
        BlackHole,
        Sheltoon
    }

    public enum BBlastState
    {
        LevelDisplay,
        Playing,
        ScoreCard,
        FeatureTeam,
        FeatureTeamScore,
        GameOver
    }

    public enum TextType
    {
        Number,
        Sheltoon
    }
}
