// Sides of the room an interior stands at; the value is status_interior.position.
public enum interiorPositionType
{
    left,
    right,
    bottom,
}
