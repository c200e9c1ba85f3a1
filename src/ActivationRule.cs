/// <summary>
/// A comparison kind: greater, greater or equal, less, less or equal, equal.
/// </summary>
public enum ActivationRule
{
    Greater,
    GreaterOrEqual,
    Less,
    LessOrEqual,
    Equal
}
