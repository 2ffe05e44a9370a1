/*
 * Interfaces that the tests generate mocks for. They cover void and value-returning methods, a
 * Process overload pair, an interface-typed parameter, get-only properties and get/set properties.
 */
namespace EasyMock.Tests
{
    public interface IFoo
    {
        void DoSomething();

        int Process(string arg);

        int Process(int arg);
    }

    public interface IFoo2
    {
        void DoSomething2();
    }

    public interface IFooConsumer
    {
        int Consume(IFoo2 foo);
    }

    public interface IFooGetProperty
    {
        string MyProperty { get; }
        int MyIntProperty { get; }
    }

    public interface IFooGetSetProperty
    {
        string MyProperty2 { get; set;}
        int MyIntProperty2 { get; set; }
    }
}
