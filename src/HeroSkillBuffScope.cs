/// <summary>
/// Has a single member, so Random is also its default value.
/// </summary>
public enum HeroSkillBuffScope
{
    Random
}
