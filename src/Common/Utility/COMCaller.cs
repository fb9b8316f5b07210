/*
 * Creates a COM object by its ProgID on each call and late-binds one method call with one argument
 * through the Visual Basic runtime.
 */
using Microsoft.VisualBasic;

namespace Mivolin.Common.Utility
{
    public class COMCaller : ICOMCaller
    {
        public void Call(string progId, string method, object argument)
        {
            object comObject = Interaction.CreateObject(progId);
            Interaction.CallByName(comObject, method, CallType.Method, argument);
        }
    }
}
