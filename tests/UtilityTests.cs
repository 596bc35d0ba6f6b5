/*
 * Tests the XML string table loader, its word wrap and the VerySimpleXml helpers without loading a
 * scene. Two Stringy components are added, the second holding text that is not XML, and one player
 * loop pass runs them. Lookups then go by id, message type and index among English entries.
 */
using UnityEngine;
using Xunit;

public class UtilityTests : Session
{
	/// <summary>
	/// The \n inside this verbatim string is a backslash and an n, which Get returns as a real
	/// newline. The id menu appears twice, and its title has only a French entry.
	/// </summary>
	const string strings = @"<strings>
		<level id='intro'><msg_game><en>Spin\nto win</en><fr>Tournez</fr><en>Good luck &amp; have fun</en></msg_game></level>
		<section id='menu'><title><fr>Jeu</fr></title><msg_game><en>Menu</en></msg_game></section>
		<global id='global'><coins><en>Coins</en></coins></global>
		<credits id='menu'><msg_game><en>Credits win</en></msg_game></credits>
	</strings>";

	[Fact]
	public void StringyLoadsTheGameStringsOnceAndGetsThemByIdAndType()
	{
		// byID is static and is cleared so entries from other tests do not remain.
		Stringy.byID.Clear();
		Add<Stringy>(new GameObject("Strings"), s => s.GameStrings = new TextAsset(strings));
		Add<Stringy>(new GameObject("Again"), s => s.GameStrings = new TextAsset("not xml"));
		PlayerLoop.Play();

		Assert.Equal("Spin\nto win", Stringy.Get("intro", "msg_game"));
		// The French entry between the two English ones is not counted, and &amp; is returned as
		// &.
		Assert.Equal("Good luck & have fun", Stringy.Get("intro", "msg_game", 1));
		Assert.Equal(2, Stringy.Count("intro", "msg_game"));
		Assert.Equal("Coins", Stringy.Get("coins"));
		// Of the two menu elements, the later one's message is the one returned.
		Assert.Equal("Credits win", Stringy.Get("menu", "msg_game"));
		Assert.Equal(0, Stringy.Count("menu", "title"));
		// An index past the end or an unknown id returns "" and prints a warning.
		Assert.Equal("", Stringy.Get("intro", "msg_game", 2));
		Assert.Equal("", Stringy.Get("nowhere", "msg_game"));
		Assert.Equal(0, Stringy.Count("nowhere", "msg_game"));
		Assert.Contains("Warning: Stringy: no id/type pos: intro/msg_game 2", output.ToString());
		Assert.Contains("Warning: Stringy: no id/type: nowhere/msg_game", output.ToString());
	}

	[Fact]
	public void StringyWrapBreaksAtSpacesWithinTheColumns()
	{
		// With 5 columns the text breaks after "aaa", and the test expects "bbb ccc" to stay
		// together.
		Assert.Equal("aaa\nbbb ccc", Stringy.Wrap("aaa bbb ccc", 5));
		Assert.Equal("Lucky Slots: pull the\nlever and win big", Stringy.Wrap("Lucky Slots: pull the lever and win big", 26));
		Assert.Equal("short", Stringy.Wrap("short", 26));
		Assert.Null(Stringy.Wrap(null, 5));
	}

	[Fact]
	public void VerySimpleXmlWritesAndReadsNodes()
	{
		Assert.Equal("\t\t\t", VerySimpleXml.Indent(3));
		// Indent gives one tab per level, but level 0 still gives one tab.
		Assert.Equal("\t", VerySimpleXml.Indent(0));
		Assert.Equal("\t\t<coins>", VerySimpleXml.StartNode("coins", 2));
		Assert.Equal("\t</coins>", VerySimpleXml.EndNode("coins", 1));
		Assert.Equal("250", VerySimpleXml.NodeValue("\t<coins>250</coins>", "coins"));
	}

	static T Add<T>(GameObject g, System.Action<T> set) where T : Component, new() => Host.Add(g, set);
}
