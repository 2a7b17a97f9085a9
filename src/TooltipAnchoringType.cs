/// <summary>
/// Six options numbered from None 0 to TopRightAlign 5, with no Length member.
/// </summary>
public enum TooltipAnchoringType : int
{
    None = 0,
    Up = 1,
    RightEdgeOfTheScreenCenteredVertically = 2,

    TopLeftAlign = 3,
    BottomLeftAlign = 4,
    TopRightAlign = 5
}
