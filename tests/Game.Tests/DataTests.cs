using System.Collections;
using System.Collections.Generic;
using Xunit;

public class DataTests
{
	[Fact]
	public void UnitsReadFromJsonTextAreWrittenBackAndReadAgainUnchanged()
	{
		string text = "[{\"" + ac.lk(1168675090) + "\":\"archer\",\"" + ac.lk(1168675314) + "\":3,\"" + ac.lk(1168675098) + "\":\"Archer\"},"
			+ "{\"" + ac.lk(1168675090) + "\":\"knight\",\"" + ac.lk(1168675268) + "\":5}]";

		List<UnitInfo> units = text.listFromJson<UnitInfo>();
		string written = units.toJson();
		List<UnitInfo> again = written.listFromJson<UnitInfo>();

		Assert.Equal(2, again.Count);
		Assert.Equal("archer", again[0].unitId);
		Assert.Equal(3, again[0].cost);
		Assert.Equal("Archer", again[0].displayName);
		Assert.Equal(5, again[1].attack);
		Assert.Equal(units[0], again[0]);
		Assert.Equal(units[1], again[1]);
		Assert.False(((Hashtable)written.arrayListFromJson()[0]).Contains(ac.lk(1168675268)));
	}

	[Fact]
	public void AScoreboardEntryKeepsTheFieldsItsJsonLeavesOut()
	{
		var entry = new UserScoreboard { Place = 4, UserName = "hex" };
		entry.FromJson(("{\"" + EB.ac.lk(1168675425) + "\":120}").hashtableFromJson());

		Assert.Equal(120, entry.SkillRating);
		Assert.Equal(4, entry.Place);
		Assert.Equal("hex", entry.UserName);
		var back = entry.ToJsonString().toObject<UserScoreboard>();
		Assert.Equal(120, back.SkillRating);
		Assert.Equal("hex", back.UserName);
	}

	[Fact]
	public void GettersReadJsonNumbersAsTheTypesTheyAskFor()
	{
		Hashtable json = "{\"big\":5000000000,\"half\":2.5,\"seven\":7,\"name\":\"x\",\"list\":[1,[2,\"3\"]]}".hashtableFromJson();

		Assert.Equal(5000000000L, json.GetLong("big"));
		Assert.Equal(2.5f, json.GetFloat("half"));
		Assert.Equal(7, json.GetInt("seven"));
		Assert.Equal(7.0, json.GetDouble("seven"));
		Assert.Equal("x", json.GetString("name"));
		var list = (ArrayList)json["list"];
		Assert.Equal("3", ((ArrayList)list[1])[1]);
	}

	[Fact]
	public void TextThatIsNotJsonGivesNoTable()
	{
		Assert.Null("{not json".hashtableFromJson());
	}

	[Fact]
	public void Md5OfKnownInputsGivesTheirKnownDigests()
	{
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5Core.GetHashString("abc"));
		Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", MD5Core.GetHashString(""));
		string longText = new string('a', 1000);
		Assert.Equal(MD5Wrapper.GetHashManaged(longText).ToUpperInvariant(), MD5Core.GetHashString(longText));
	}
}
