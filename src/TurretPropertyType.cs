/// <summary>
/// Values are implicit ordinals, so inserting or reordering members shifts later numbers;
/// DamageRange is pinned to 6.
/// </summary>
public enum TurretPropertyType  {
    Damage,              // 攻击力
    SustainedDamage,     // 持续伤害
    ShootSpeed,          // 攻击速度
    ShootDistance,       // 攻击距离
    CritDamage,          // 暴击伤害
    CritRate,            // 暴击率
    DamageRange = 6,     // 攻击范围
    SustainedDamageDuration,   // 持续伤害持续时间
    SustainedDamageInterval,   // 持续伤害间隔
    DamageRate,          // 特殊属性伤害率
    SlowDownRate,        // 特殊属性  减速率
    SlowDownDuration,     // 减速持续时间
    DamageForGround,     // 对地伤害
    DamageForFlight,     // 对空伤害
}
