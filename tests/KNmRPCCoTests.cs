namespace KNmRPCCoBD.Tests
{
    using System.Runtime.InteropServices;
    using Xunit;

    public class KNmRPCCoTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsComErrorNamingTheCause()
        {
            KNmRPCCo rpc = new KNmRPCCo();
            COMException error = Assert.Throws<COMException>(() => rpc.AS_GetProviderNames());
            Assert.StartsWith("System.NullReferenceException", error.Message);
        }
    }
}
