using System;
using System.Runtime.InteropServices;

namespace Mivolin.Integ
{    
    ///<summary>
    ///This class defines the properties and methods for our class.      
    ///</summary>
    [Guid("46B324A6-B8B8-452f-8490-1CABEE7585FB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ExtraObject : IExtraObject
    {
        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public string TestMethod()
        {
            // A fixed reply lets a COM client confirm that the object can be created and called.
            // The Guid above is the COM class ID, so changing it invalidates existing
            // registrations.
            return "Success";
        }
    }    
}
