/*
 * Checks the credits screen layout and scrolling, the Tag and TagHolder lookup extensions, and the
 * small Transform and Vector2 helpers from Library.Extensions. The credits test reads the scene as
 * loaded, without Play. The tag test builds its own hierarchy with Holder.
 */
using System.Linq;
using BrariNix.Gameplay;
using Library;
using Library.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiAndLibraryTests : GameTest
{
    [Fact]
    public void CreditsStackTheirSectionsAndScrollUnlessHeld()
    {
        Transform credits = Find("Credits").transform;
        Transform[] sections = credits.Cast<Transform>().ToArray();
        Assert.Equal(12, sections.Length);
        Assert.Equal("BrariNix", sections[0].Find("Title").GetComponent<Text>().text);
        Assert.Equal("Game Engine", sections[11].Find("Title").GetComponent<Text>().text);
        // Sections stack 250 apart, except that the seventh sits 400 below the sixth, which holds
        // a title and four names.
        Assert.Equal(new float[] { 0, -250, -500, -750, -1000, -1250, -1650 }, sections.Take(7).Select(s => s.localPosition.y));
        Assert.Equal("www.samplestudio.example\nsupport@samplestudio.example", sections[2].GetComponentsInChildren<Text>()[1].text);
        Assert.Equal(new[] { "Project Lead", "Alex Doe", "Sam Roe", "Jordan Poe", "Casey Moe" }, sections[5].GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(-250, sections[5].GetChild(4).localPosition.y);

        float y = credits.position.y;
        Host.Frame();
        // Without a pointer, the credits rise by 1 each frame.
        Assert.Equal(y + 1, credits.position.y);
        // A held pointer at y -100 keeps the credits still for three frames, while at y -99 the
        // next frame moves them by a tenth of the screen height.
        Host.Pointer(new Vector2(2000, -100), true);
        Frames(3);
        Assert.Equal(y + 1, credits.position.y);
        Host.Pointer(new Vector2(2000, -99), true);
        Host.Frame();
        Assert.Equal(y + 1 + Screen.height / 10f, credits.position.y, 3);
    }

    [Fact]
    public void TagLookupsMatchHoldersInHierarchyOrder()
    {
        Tag tag = ScriptableObject.CreateInstance<Tag>(), other = ScriptableObject.CreateInstance<Tag>();
        GameObject root = new GameObject("Root");
        GameObject first = Holder("First", root, tag), second = Holder("Second", root, tag), untagged = Holder("Other", root, other);
        GameObject hidden = Holder("Hidden", second, tag);
        second.AddComponent<AudioSource>();
        second.AddComponent<Camera>();
        hidden.SetActive(false);

        Assert.Same(first.GetComponent<TagHolder>(), root.transform.GetComponentWithTag<TagHolder>(tag));
        // The single lookup stops at the first tagged object in hierarchy order: First has no
        // Camera, so the result is null although Second has one.
        Assert.Null(root.transform.GetComponentWithTag<Camera>(tag));
        // The list lookup returns every match in hierarchy order, including both AudioSources on
        // Second and the inactive Hidden, but nothing under another tag.
        Assert.Equal(new[] { first, second, second, hidden }, root.transform.GetComponentsWithTag<AudioSource>(tag).Select(a => a.gameObject));
        Assert.Empty(root.transform.GetComponentsWithTag<AudioSource>(ScriptableObject.CreateInstance<Tag>()));
    }

    /// <summary>
    /// Adds a child of parent that carries only the given tag and one AudioSource.
    /// </summary>
    static GameObject Holder(string name, GameObject parent, Tag tag)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.AddComponent<TagHolder>().tags = new[] { tag };
        go.AddComponent<AudioSource>();
        return go;
    }

    [Fact]
    public void ExtensionsNameFindAndSetVectors()
    {
        Play();
        // The analytics name is the dotted path from CharacterPallete down to the slot.
        Assert.Equal("CharacterPallete.Boy.Mouth", Find("Mouth").GetComponent<BasicSlot>().GetAnalyticsName());
        Assert.Same(Find("Seat2").transform, Find("CharacterPallete").transform.FindDeepChild("Seat2"));
        Assert.Null(Find("CharacterPallete").transform.FindDeepChild("Nothing"));
        Vector2 v = new Vector2(1, 2);
        // Each setter returns a new vector and leaves v as it was, so SetY still starts from 1, 2.
        Assert.Equal(new Vector2(3, 2), v.SetX(3));
        Assert.Equal(new Vector2(1, 4), v.SetY(4));
        Assert.Equal(new Vector2(5, 6), v.SetXY(5, 6));
    }
}
