/// <summary>
/// Holds a chip count set at construction; GainedChips adds to it and LostChips subtracts, with no
/// lower bound.
/// </summary>
public class SitNGoTournamentInfo{
    public long chips { get; private set; }
    public SitNGoTournamentInfo(long chips)
    {
        this.chips = chips;
    }

    public void GainedChips(long amount)
    {
        this.chips += amount;
    }

    public void LostChips(long amount)
    {
        this.chips -= amount;
    }
}
