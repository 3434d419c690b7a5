// The animations of a customer.
public enum charaMoveState
{
    walk,
    walkBack,
    eat,
    idle,
}
