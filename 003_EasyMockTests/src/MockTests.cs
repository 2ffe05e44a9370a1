namespace EasyMock.Tests
{
    using System.Linq.Expressions;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using EasyMock.Fluent;

    /// <summary>
    /// Holds no tests yet.
    /// </summary>
    [TestClass]
    public class MockTests
    {

    }
}
