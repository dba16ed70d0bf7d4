using Xunit;

public class TiaBridgeTests {
[Fact]
public void HresultFromWin32(){
	Assert.Equal(unchecked((int)0x80070005), TiaBridge.HRESULT_FROM_WIN32(5));
}
}
