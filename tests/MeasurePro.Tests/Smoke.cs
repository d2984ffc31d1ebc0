using Xunit;
namespace MeasurePro.Tests { public class Smoke { [Fact] public void Loads() { Assert.NotNull(typeof(MeasurePro.Utilities.MethodDictionary)); } } }
