/*
 * An empty Model subclass with only a parameterless constructor.
 */
namespace DataResource
{
    public class BattleCardInfoList : Model
    {
        public BattleCardInfoList()
        {
        }
    }
}
