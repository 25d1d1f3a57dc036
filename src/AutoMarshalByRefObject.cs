using System;

namespace Agilent.B1500.InterOpModels {
    /// <summary>
    /// Base class whose instances pass by reference across a remoting boundary.
    /// </summary>
    public class AutoMarshalByRefObject : MarshalByRefObject {
    }
}
