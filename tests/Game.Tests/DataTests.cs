/*
 * Round-trips game data through the JSON helpers: a unit list is read, written and read again, and
 * a scoreboard entry is filled from a partial object and then serialized back.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

public class DataTests
{
	[Fact]
	public void UnitsReadFromJsonTextAreWrittenBackAndReadAgainUnchanged()
	{
		// Keys are built with ac.lk, and the first object gives no value under the key the second
		// object's 5 comes in under, which reads back as attack.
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
		// The first unit had no value under that key, and the written text leaves the key out
		// instead of writing a default.
		Assert.False(((Hashtable)written.arrayListFromJson()[0]).Contains(ac.lk(1168675268)));
	}

	[Fact]
	public void AScoreboardEntryKeepsTheFieldsItsJsonLeavesOut()
	{
		var entry = new UserScoreboard { Place = 4, UserName = "hex" };
		// FromJson with only the rating set must leave Place and UserName as they were.
		entry.FromJson(("{\"" + EB.ac.lk(1168675425) + "\":120}").hashtableFromJson());

		Assert.Equal(120, entry.SkillRating);
		Assert.Equal(4, entry.Place);
		Assert.Equal("hex", entry.UserName);
		var back = entry.ToJsonString().toObject<UserScoreboard>();
		Assert.Equal(120, back.SkillRating);
		Assert.Equal("hex", back.UserName);
	}
}
