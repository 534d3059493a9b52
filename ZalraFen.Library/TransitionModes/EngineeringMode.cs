/*
 * Exposes the address held by Request.InternetAddress as a static read-only property.
 */
namespace ZalraFen.Library.TransitionModes
{
    using ZalraFen.Library;
    using ZalraFen.Library.BusinessObjects;

    public class EngineeringMode
    {
        public static string GetInternetAddress
        {
            get { return Request.InternetAddress; }
        }
    }
}
