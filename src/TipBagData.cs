/// <summary>
/// A kind of tip bag (jinnang) and how many of it the player has.
/// </summary>
public class TipBagData
{
    public int id;
    public int num;

    public TipBagData(int id, int num)
    {
        this.id = id;
        this.num = num;
    }
}
