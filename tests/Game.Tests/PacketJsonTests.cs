using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using Xunit;

// The packet body as the game reads and writes it: replies parsed by Packet from their JSON text,
// requests built with AddValue, AddString and AddArray.
public class PacketJsonTests
{
	// A reply as the client's receive path makes it: Packet parses the JSON body it is given.
	class Reply : Packet
	{
		public Reply(string json, bool isReplace = false) : base(Encoding.UTF8.GetBytes(json), PacketType.Res_Get_Abyss_Tower_Progress, isReplace)
		{
		}

		public List<int> IntArray(string key)
		{
			return GetValueToIntArray(key);
		}
	}

	[Fact]
	public void ReplyGivesBackItsFields()
	{
		Reply reply = new Reply("{\"error\":0,\"cu\":9007199254740993,\"nick\":\"용사 \\\"A\\\"\",\"r\":true,"
			+ "\"cards\":[{\"cu\":5,\"hp\":0.25}],\"rul\":[3,1,2]}");

		Assert.Equal(0, reply.GetValueToInt("error"));
		Assert.Equal(9007199254740993L, reply.GetValueToLong("cu"));
		Assert.Equal("용사 \"A\"", reply.GetValueToString("nick"));
		Assert.True(reply.GetValueToBool("r"));

		JSONArray cards = reply.GetJSONArray("cards");
		Assert.Equal(1, cards.Length);
		Assert.Equal(5L, cards[0].Obj.GetLong("cu"));
		Assert.Equal(0.25, cards[0].Obj.GetDouble("hp"));

		Assert.Equal(new List<int> { 3, 1, 2 }, reply.IntArray("rul"));
	}

	[Fact]
	public void AbsentKeyGivesZeroEmptyFalseOrNull()
	{
		Reply reply = new Reply("{\"error\":0}");

		Assert.Equal(0, reply.GetValueToInt("ii", false));
		Assert.Equal(0L, reply.GetValueToLong("ei"));
		Assert.Equal(string.Empty, reply.GetValueToString("m"));
		Assert.False(reply.GetValueToBool("b"));
		Assert.Null(reply.GetJSONArray("gi", false));
		Assert.Null(reply.IntArray("rul"));
	}

	// The gift box reply is read so: its escaped line breaks become real ones.
	[Fact]
	public void ReplyReadWithReplaceKeepsItsLineBreaks()
	{
		Reply reply = new Reply("{\"error\":0,\"gifts\":[{\"m\":\"줄 하나\\n줄 둘\"}]}", true);

		Assert.Equal(0, reply.GetValueToInt("error"));
		Assert.Equal("줄 하나\n줄 둘", reply.GetJSONArray("gifts")[0].Obj.GetString("m"));
	}

	[Fact]
	public void BodyThatIsNoJsonReadsAsAnError()
	{
		Reply reply = new Reply("error");

		Assert.Equal(int.MaxValue, reply.GetValueToInt("error"));
		Assert.Null(reply.GetJSONArray("cards"));
	}

	[Fact]
	public void RequestWritesTheJsonThatAReplyReadsBack()
	{
		Packet request = new Packet();
		request.AddValue("cap", 7);
		request.AddValue("rui", 9007199254740993L);
		request.AddValue("a", true);
		request.AddString("m", "줄 하나\n\"안녕\" \\ 끝");
		JSONArray uids = new JSONArray();
		uids.Add(3);
		uids.Add(4);
		request.AddArray("rul", uids);
		request.GetBytes();

		Reply reply = new Reply(request.GetPacketToString());

		Assert.Equal(7, reply.GetValueToInt("cap"));
		Assert.Equal(9007199254740993L, reply.GetValueToLong("rui"));
		Assert.True(reply.GetValueToBool("a"));
		Assert.Equal("줄 하나\n\"안녕\" \\ 끝", reply.GetValueToString("m"));
		Assert.Equal(new List<int> { 3, 4 }, reply.IntArray("rul"));
	}
}
