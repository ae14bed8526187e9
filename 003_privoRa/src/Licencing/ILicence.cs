using privoRa.Licencing;
using privoRa.Loader.Module;


namespace privoRa.Licencing
{
    // Interface needs to be implemented by any class 
    // wanting to handle licencing within this framework.
    //
    // The addon has to bring a least one class that
    // handles this interface in order to make 
    // licencing work. The runner will pass 
    // Information in a Licence object that needs to be
    // interperted according to the business
    // model.
    public interface ILicence
    {
        /// <summary>
        /// Set-only: the runner passes the licence in and the implementation interprets it.
        /// </summary>
        Licence Licence { set; }
        IModule ModuleObject { get; }
    }
}
