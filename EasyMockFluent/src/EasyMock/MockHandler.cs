/*
 * Receives each generated mock call by method name and boxed arguments: HandleFunc for non-void
 * methods, HandleAction for void ones.
 */
namespace EasyMock
{
    public abstract class MockHandler
    {
        public abstract object HandleFunc(string methodname, object[] arguments);
        public abstract void HandleAction(string methodname, object[] arguments);
    }
}
