/// <summary>
/// Declares no members, so it carries no state or behaviour.
/// </summary>
internal sealed class EmptyBuilder
{
}
