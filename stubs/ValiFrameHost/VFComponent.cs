// Stand-in for the host application's SDK: the component contract through which the host creates a plug-in's driver.
namespace TelbeRen.ValiFrame.Base
{
    /// <summary>
    /// A driver the host created; OnCreate runs before the host uses it.
    /// </summary>
    public interface IVFComponentClass
    {
        void OnCreate();
    }

    /// <summary>
    /// The factory the host finds in a plug-in assembly (VFInstanceCreator).
    /// </summary>
    public abstract class VFComponent
    {
        public abstract IVFComponentClass CreateInstance();
    }
}
