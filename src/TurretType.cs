/// <summary>
/// None is set to -1, so Type_1 through Type_4 take values 0 to 3.
/// </summary>
public enum TurretType {
    None = -1,
    Type_1,
    Type_2,
    Type_3,
    Type_4
}
