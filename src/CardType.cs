/// <summary>
/// What a card does beyond its value. Undo is 0, so a saved 0 reads back as an undo card.
/// </summary>
public enum CardType
{
    Undo,
    Normal,
    Wild,
    Rocky,
    Bomby
}
