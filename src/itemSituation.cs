// State of an item, food, table/room or interior in the store; the value indexes the popups button sprites and texts.
public enum itemSituation
{
    NONE = -1,
    SALE = 0,
    BUY = 1,
    SET = 2,
    DISABLE = 3,
}
