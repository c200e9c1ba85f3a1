/// <summary>
/// Four path flips: none, horizontal, vertical, or both axes together.
/// </summary>
public enum TweenPathFlip
{
    None,
    FlipHorizontal,
    FlipVertical,
    FlipBoth
}
