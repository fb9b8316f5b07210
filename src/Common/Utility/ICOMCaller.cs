namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Calls a method of a COM object that is created by its ProgID.
    /// </summary>
    public interface ICOMCaller
    {
        void Call(string progId, string method, object argument);
    }
}
