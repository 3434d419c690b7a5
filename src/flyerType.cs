// The free and the bought flyer.
public enum flyerType
{
    free,
    buy,
}
