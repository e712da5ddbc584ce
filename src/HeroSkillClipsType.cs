/// <summary>
/// Has no named members; only its zero value exists.
/// </summary>
public enum HeroSkillClipsType
{
}
