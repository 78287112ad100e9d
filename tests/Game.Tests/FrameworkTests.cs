using Xunit;

public class FrameworkTests
{
	[Fact]
	public void CsvKeepsQuotedCommasAndSkipsBlankLines()
	{
		var rows = CSV.Decode("time,file,text\r\n\r\n0.5,Vo/1,\"Hello, \"\"Mia\"\"\"\n");
		Assert.Equal(2, rows.Count);
		Assert.Equal(new[] { "0.5", "Vo/1", "Hello, \"Mia\"" }, rows[1]);
	}
}
