/*
 * Form subclass with static language and user fields, shared across all instances.
 */
namespace ComponentParts
{
    public class IFrmTemp : IFormManageCompose
    {
        public static string language;
        public static string UserNo;
        public static string UserName;
    }
}
