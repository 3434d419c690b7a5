// Styles of interior furniture; the value is status_interior.interiorID.
public enum interiorType
{
    whestean,
    jp,
    pop,
    space,
}
