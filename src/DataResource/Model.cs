/*
 * Base for data objects that turn themselves into JSON and read JSON back through Common's
 * helpers.
 */
using DataResource;
using GameBase;
using Global;
namespace DataResource
{
	public class Model
	{
		
		public Model()
		{
			
		}

		public string ToStr()
        {
			return Common.JsonEncode(this);
	    }

		public T GetObj<T>(string str)
        {
			   return Common.JsonDecode<T>(str);
        }

	}

}
