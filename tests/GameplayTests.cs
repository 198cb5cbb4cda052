/*
 * Drives the playable scene through the GameTest helpers and checks the drag-and-drop rules by
 * where objects end up, which parent they hold and which sounds appear in the captured log. Most
 * tests call Play, then give Drag a start and an end point in world coordinates and Tap a single
 * point. They then run Frames so that animated insertions settle before anything is read. The
 * title-screen and manager tests first read the state before Play, so the order of their calls
 * matters.
 */
using BrariNix.Gameplay;
using BrariNix.Gameplay.Draggables;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : GameTest
{
    [Fact]
    public void ObjectDroppedOnAnAcceptingSlotMovesInWithTheInsertionSound()
    {
        Play();
        // The 40 frames after the drop let the move into the head slot finish, which is why the
        // local position is zero only afterwards.
        Drag(-5.6f, -4, -5.8f, 0.4f);
        Frames(40);

        Transform hat = Find("Hat").transform;
        Assert.Equal(Find("Head").transform, hat.parent);
        Assert.Equal(Vector3.zero, hat.localPosition);
        Assert.Contains("AudioSource Head plays insertion", log.ToString());
    }

    [Fact]
    public void SlotsRefuseWhatTheyCannotTake()
    {
        Play();
        // Four drops, of which only the third (Boy onto the seat) is accepted; the other three
        // target slots that refuse the dragged object.
        Drag(-4.4f, -4, 5.7f, -2.7f);
        Drag(-5.6f, -4, -6, -0.5f);
        Drag(-6, -1.5f, 5.7f, -2.7f);
        Drag(-8, -4, 7.3f, -2.7f);

        Assert.Equal(Find("Seat1").transform, Find("Boy").transform.parent);
        // Refused objects stay under CharacterPallete at exactly their drop point with z at -1,
        // rather than returning to where the drag began.
        foreach ((string name, float x, float y) in new[] { ("Ticket", 5.7f, -2.7f), ("Hat", -6f, -0.5f), ("Apple", 7.3f, -2.7f) })
        {
            Transform t = Find(name).transform;
            Assert.Equal(Find("CharacterPallete").transform, t.parent);
            Assert.Equal(new Vector3(x, y, -1), t.position);
        }
    }

    [Fact]
    public void DraggingOutOfASlotTakesTheInnermostObjectBackToItsEarlierParentWithThePluckSound()
    {
        Play();
        Drag(-6, -1.5f, 5.7f, -2.7f);
        Frames(40);
        // Boy is seated first, so this drop lands the hat on the head of the seated Boy.
        Drag(-5.6f, -4, 5.7f, -1.4f);
        Frames(40);
        // Starting a drag over the seated Boy picks up the innermost object, the hat, and leaves
        // Boy in Seat1.
        Drag(5.7f, -1.4f, 0, 0);

        Transform hat = Find("Hat").transform;
        Assert.Equal(Find("CharacterPallete").transform, hat.parent);
        Assert.Equal(new Vector3(0, 0, -1), hat.position);
        Assert.Null(Find("Head").GetComponent<BasicSlot>().GetDraggable());
        Assert.Equal(Find("Seat1").transform, Find("Boy").transform.parent);
        Assert.Contains("AudioSource Head plays pluck", log.ToString());
        // After being plucked, the hat follows later drags like any free object.
        Drag(0, 0, 1, 1);
        Assert.Equal(new Vector3(1, 1, -1), hat.position);
    }

    [Fact]
    public void FoodAtTheMouthIsEatenInPlaceAndFreesTheMouth()
    {
        Play();
        Drag(-8, -4, -5.8f, -0.6f);
        // Seventy frames, more than the 40 used elsewhere, let the eating play out until the
        // apple's alpha reaches zero.
        Frames(70);

        GameObject apple = Find("Apple");
        Assert.Equal(0, apple.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal("GameObjects", apple.GetComponent<SpriteRenderer>().sortingLayerName);
        // Eaten food stays where it was dropped: x remains about -5.8, the drop x.
        Assert.InRange(apple.transform.position.x, -5.81f, -5.79f);
        Assert.Null(Find("Mouth").GetComponent<BasicSlot>().GetDraggable());
    }

    [Fact]
    public void MotherSlotHandsADropToItsFirstFreeSiblingAndGivesItBack()
    {
        Play();
        // The drop point is not Seat1's position, yet Boy ends in Seat1 at 5.7, -2.7 with z -0.2,
        // handed on by the Seats mother slot.
        Drag(-6, -1.5f, 7.3f, -2.7f);
        Frames(40);
        Assert.Equal(Find("Seat1").transform, Find("Boy").transform.parent);
        Assert.Equal(new Vector3(5.7f, -2.7f, -0.2f), Find("Boy").transform.position);

        // Dragging out returns Boy to CharacterPallete and leaves the mother slot reporting no
        // draggable.
        Drag(5.7f, -2.7f, 0, 0);
        Assert.Equal(Find("CharacterPallete").transform, Find("Boy").transform.parent);
        Assert.Null(Find("Seats").GetComponent<MotherSlot>().GetDraggable());
    }

    [Fact]
    public void BinSwallowsAnObjectAndItsAnimationHidesWhenDone()
    {
        Play();
        GameObject coffee = Find("Coffee");
        Drag(-6.8f, -4, 3, -3);

        Assert.False(coffee.activeSelf);
        GameObject animation = Find("BinAnimation(Clone)");
        Assert.Equal(Find("BinSlot").transform, animation.transform.parent);
        Assert.Contains("AudioSource BinSlot plays insertion", log.ToString());
        // The Effect child's disableParent message is what deactivates the spawned animation
        // clone.
        animation.transform.Find("Effect").gameObject.SendMessage("disableParent");
        Assert.False(animation.activeSelf);
    }

    [Fact]
    public void PrefilledSlotTakesItsObjectAtStartAndADisabledSlotStops()
    {
        Play();
        Frames(40);
        Transform corn = Find("Corn").transform;
        Assert.Equal(Find("Surface").transform, corn.parent);
        Assert.Equal(Vector3.zero, corn.localPosition);

        // With Surface disabled, its corn cannot be dragged out and an apple dropped on it stays
        // at the drop point.
        Find("Surface").GetComponent<BasicSlot>().SetEnable(false);
        Drag(4, 2.1f, 0, 0);
        Drag(-8, -4, 4, 2.1f);
        Assert.Equal(Find("Surface").transform, corn.parent);
        Assert.Equal(new Vector3(4, 2.1f, -1), Find("Apple").transform.position);
    }

    [Fact]
    public void LampTogglesOnATapButNotOnADrag()
    {
        Play();
        Transform lamp = Find("Lamp").transform;
        GameObject on = lamp.Find("Lamp_on").gameObject, off = lamp.Find("Lamp_off").gameObject;

        Tap(7.5f, 3.5f);
        Assert.True(off.activeSelf);
        Assert.False(on.activeSelf);
        // A short 0.2 drag that starts on the lamp does not count as a tap, so the lamp stays off.
        Drag(7.5f, 3.5f, 7.7f, 3.5f);
        Assert.True(off.activeSelf);
        Tap(7.5f, 3.5f);
        Assert.True(on.activeSelf);
    }

    [Fact]
    public void ConnectorKeepsItsLineBetweenTheMovingObjects()
    {
        Play();
        Drag(-6, -1.5f, 0, -1.5f);
        Host.Frame();

        LineRenderer line = Find("Connector").GetComponent<LineRenderer>();
        // One frame after the drag, the line's end points have followed the moved object.
        Assert.Equal(new Vector3(0, -1, 1), line.GetPosition(0));
        Assert.Equal(new Vector3(6.5f, -3, 1), line.GetPosition(1));
    }

    [Fact]
    public void TitleScreenBlocksDraggingUntilTheIntroEnds()
    {
        // Before Play the palette is inactive, and even when it is forced active the apple does
        // not move.
        GameObject palette = Find("MainCamera").GetComponent<CameraAnimationHandler>().CharacterPallete;
        Assert.False(palette.activeSelf);
        palette.SetActive(true);
        Drag(-8, -4, 0, 0);
        Assert.Equal(new Vector3(-8, -4, -1), Find("Apple").transform.position);
        Find("StartButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(Find("MainCamera").GetComponent<Animator>().GetBool("startpressed"));
        Assert.True(Find("StartButton").GetComponent<Animator>().GetBool("startpressed"));

        Play();
        Assert.True(palette.activeSelf);
        Assert.True(Find("MainCamera").GetComponent<Animator>().applyRootMotion);
        Drag(-8, -4, 0, 0);
        Assert.Equal(new Vector3(0, 0, -1), Find("Apple").transform.position);
    }

    [Fact]
    public void LockedSceneryDoesNotMoveWhenDragged()
    {
        Play();
        // The bin keeps its position, including z at 0, where dragged objects would take -1.
        Drag(3, -3, 0, 0);
        Assert.Equal(new Vector3(3, -3, 0), Find("Bin").transform.position);
    }

    [Fact]
    public void GameManagerIsOneInstanceThatSurvivesSceneLoads()
    {
        GameManager manager = GameManager.Instance;
        Assert.Same(Find("GameManager").GetComponent<GameManager>(), manager);
        // A second GameManager destroys itself, so the Unity null check on the new component is
        // false.
        Assert.False(new GameObject("Second").AddComponent<GameManager>());

        SceneManager.LoadSceneAsync("Assets/Scenes/Credits.unity");
        Assert.Null(Find("MainCamera"));
        Assert.Same(manager, GameManager.Instance);

        // After Host.Reset a fresh instance named GameManager is in place again.
        Host.Reset();
        Assert.Equal("GameManager", GameManager.Instance.name);
    }
}
