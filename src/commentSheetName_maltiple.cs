// Sheets of the comment_maltiple asset; the name is the sheet name (osumousan is sheet 0).
public enum commentSheetName_maltiple
{
    osumousan,
    items,
}
