// The type column of status_itemFor2 rows.
public enum item2Type
{
    TABLE = 1,
    ROOM = 2,
    UNLOCK = 3,
}
