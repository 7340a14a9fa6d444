// Kinds of player analytics actions.
public enum ActionType
{
}
