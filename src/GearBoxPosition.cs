/// <summary>
/// Nine ordered shift positions, numbered 0 for Reverse through 8 for FifthGear, with neutral
/// entries between gear pairs.
/// </summary>
public enum GearBoxPosition
{
    Reverse,
    FirstGear,
    NeturalFirstRev,
    NeutralSecondThird,
    SecondGear,
    ThirdGear,
    NeutralFourthFifth,
    FourthGear,
    FifthGear
}
