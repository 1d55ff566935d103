using DBMapper.Service;

namespace TELBELIA.Persistence.Facade.Common
{
    /// <summary>
    /// How a program of the company starts: its department, connections and current user
    /// </summary>
    public abstract class ApplicationService
    {
        protected Connector localConnector_ = null;
        protected Connector cloudConnector_ = null;

        public virtual int? DepartmentId { get { return null; } }

        public abstract void Initialize();

        public abstract string CurrentUserName { get; }
    }

    /// <summary>
    /// The current user: the login that the settings name
    /// </summary>
    public class CommonUserService
    {
        public static CommonUserService Current { get { return new CommonUserService(); } }

        public string Name { get { return CMN.User.Current.Name; } }
        public int UserId { get { return (int)CMN.User.Current.Id; } }
    }
}
