/*
 * Declares a delegate that takes an ExtraObject, and a COM-visible interface, reachable only
 * through IDispatch late binding, exposing one string method.
 */
namespace Mivolin.Integ
{
    using System;
    using System.Runtime.InteropServices;

    public delegate void ExtraEventHandler(ExtraObject obj);

    [ComVisible(true)]
    [Guid("5036CBB9-3D6B-46c2-9DA9-8FE0699BB1C4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExtraObject
    {
        string TestMethod();
    }
}
