/*
 * Lazily creates one shared ConnectHelper on first GetInstance call and returns that same object
 * afterwards; the private constructor blocks outside creation.
 */
namespace Logic
{
    public class ConnectHelper
    {
        private static ConnectHelper _connectHelper;

        private ConnectHelper()
        {
            
        }

        public static ConnectHelper GetInstance()
        {
            if (_connectHelper == null)
            {
                _connectHelper = new ConnectHelper();
            }

            return _connectHelper;
        }
    }

}
