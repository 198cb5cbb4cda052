/*
 * A trigger-collider drop target that accepts draggable objects by ID, snaps each accepted one
 * into place and hands it back when plucked. Start builds the slot's own DraggableState and the
 * sorted list of accepted IDs; CanTake answers drag queries, TakeIn stores the item and TakeOut
 * releases it. The slot shares slotDraggable, prevState and the move coroutine across these calls,
 * so TakeOut expects a matching earlier TakeIn. A slot named "Mouth" under a character-layer
 * parent eats food and coffee mugs: it fades them out and stays empty.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using BrariNix.Gameplay.Draggables;

namespace BrariNix.Gameplay
{
    [RequireComponent(typeof(Collider2D))]
    public class BasicSlot : Slot
    {
        public SlotID slotID;
        /// <summary>
        /// Filled by setAcceptableIDs from slotID and kept sorted so CanTake can binary-search it.
        /// </summary>
        private ObjectID[] acceptableIDs;
        private Collider2D collider2D;

        /// <summary>
        /// Found with GetComponentInParent in Start; TakeIn, TakeOut and CanTake all use it, so it
        /// must resolve to a Draggable.
        /// </summary>
        public Draggable parent;
        /// <summary>
        /// The held item; null means the slot is free. If it is set in the scene, Start inserts it
        /// through TakeIn.
        /// </summary>
        public Draggable slotDraggable;

        protected DraggableState slotState;
        /// <summary>
        /// The draggable's state captured just before TakeIn applies slotState; TakeOut passes it
        /// to OnExitSlot.
        /// </summary>
        protected DraggableState prevState;

        private const float eatingAnimationSpeed = 1f;
        /// <summary>
        /// Handle of the smooth-move coroutine started in TakeIn, kept so TakeOut can stop it.
        /// </summary>
        Coroutine coroutine;

        //Audio
        [Header("Audio Clips")]
        public AudioClip pluckingClip;
        public AudioClip insertionClip;
        private SoundPlayer pluckingSound;
        public SoundPlayer insertionSound;
        /// <summary>
        /// Forces the collider to be a trigger and puts the object on the layer that Constants
        /// reserves for objects handling mouse events.
        /// </summary>
        protected virtual void Awake()
        {
            collider2D = GetComponent<Collider2D>();
            collider2D.isTrigger = true;

            gameObject.layer = Constants.LAYER_11_SLOTS;
        }

        protected virtual void Start()
        {
            slotState = new DraggableState(transform);
            // The state's parent is the slot transform, and every draggable taken in gets this
            // state.
            slotState.parent = transform;

            parent = GetComponentInParent<Draggable>();

            setAcceptableIDs();

            //Audio
            if(pluckingClip)
            {
                // Sound players are added only when a clip is assigned; otherwise the field stays
                // null and the matching play call is skipped.
                pluckingSound = gameObject.AddComponent<SoundPlayer>();
                pluckingSound.InsertClip(SoundType.PLUCK, pluckingClip);
            }
            if(insertionClip)
            {
                insertionSound = gameObject.AddComponent<SoundPlayer>();
                insertionSound.InsertClip(SoundType.INSERTION, insertionClip);
            }

            if(slotDraggable)
            {
                StartCoroutine(SimulateTakeIn());
            }
        }

        /// <summary>
        /// Waits one frame so that the initial TakeIn runs after the Start calls of this frame.
        /// </summary>
        private IEnumerator SimulateTakeIn()
        {
            yield return null;
            TakeIn(slotDraggable);
        }
        private void setAcceptableIDs()
        {
            switch (slotID)
            {
                case SlotID.TRAIN_CHARACTERS:
                    acceptableIDs = new ObjectID[] { ObjectID.CHARACTER, ObjectID.CROP };
                    break;
                case SlotID.TRAIN_SMALL_OBJECTS:
                    acceptableIDs = new ObjectID[] { 
                        ObjectID.Bag,
                        ObjectID.FOOD,
                        ObjectID.HAT,
                        ObjectID.Bag,
                    };
                    break;
                case SlotID.Character:
                    acceptableIDs = new ObjectID[]
                    {
                        ObjectID.FOOD,
                        ObjectID.HAT,
                        ObjectID.Bag,
                        ObjectID.COFFEE_MUG,
                        ObjectID.CROP,
                        ObjectID.SUNGLASS,
                        ObjectID.TICKET,
                    };
                    break;
                case SlotID.Seat:
                    acceptableIDs = new ObjectID[]
                    {
                        ObjectID.CHARACTER,
                        ObjectID.FOOD,
                        ObjectID.HAT,
                        ObjectID.Bag,
                        ObjectID.COFFEE_MUG,
                    };
                    break;
                case SlotID.Bin:
                    acceptableIDs = new ObjectID[] { ObjectID.FOOD, ObjectID.TICKET, ObjectID.COFFEE_MUG };
                    break;
                case SlotID.Surface:
                    acceptableIDs = new ObjectID[] 
                    {
                        ObjectID.FOOD,
                        ObjectID.HAT,
                        ObjectID.Bag,
                        ObjectID.CROP,
                    };
                    break;
                case SlotID.COFFEE_MACHINE:
                    acceptableIDs = new ObjectID[] { ObjectID.COFFEE_MUG };
                    break;
                case SlotID.Door:
                    acceptableIDs = new ObjectID[] { ObjectID.CHARACTER, ObjectID.ANIMAL, ObjectID.BIRD };
                    break;
                case SlotID.Basket:
                    acceptableIDs = new ObjectID[] { ObjectID.FOOD, ObjectID.CROP };
                    break;
                case SlotID.Eyes:
                    acceptableIDs = new ObjectID[] { ObjectID.SUNGLASS };
                    break;
                case SlotID.Woodlog:
                    acceptableIDs = new ObjectID[] {ObjectID.SUNGLASS, ObjectID.BASKET, ObjectID .CHARACTER , ObjectID .COFFEE_MUG , ObjectID .CROP , ObjectID.FOOD, ObjectID.HAT, ObjectID .Bag,
                        ObjectID.SUNGLASS, ObjectID .TICKET, ObjectID.ANIMAL, ObjectID.BIRD
                    };
                    break;
                    case SlotID.HOUSE_ROOF:
                        acceptableIDs = new ObjectID[] {ObjectID.BIRD};
                        break;
            }

            // Array.BinarySearch in CanTake needs ascending order. A slotID with no case leaves
            // the array null.
            if(acceptableIDs != null)
            {
                Array.Sort(acceptableIDs);
            }   
        }

        /// <summary>
        /// An empty slot never reports an overlap; a full one defers to its held draggable.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            return slotDraggable && slotDraggable.OverlapPoint(point);
        }

        public override Slot CanTake(Draggable draggable)
        {
            // A character's mouth rejects anything but food or a coffee mug before the general ID
            // check.
            if(parent.gameObject.layer == Constants.LAYER_9_CHARACTER && transform.name == "Mouth"
                 && draggable.ID != ObjectID.FOOD && draggable.ID != ObjectID.COFFEE_MUG)
            {
                return null;
            }
            // BinarySearch returns a negative value when the ID is missing. For example, a Bin
            // given FOOD finds an index of 0 or more, so the slot returns itself.
            return slotDraggable == null &&
                    Array.BinarySearch(acceptableIDs, draggable.ID) > -1 ? this : null;
        }

        public override void TakeIn(Draggable draggable, Slot slot = null)
        {            
            parent.OnChildSlotTakeIn(this, draggable);
            // The snapshot must be taken before applyState changes the draggable.
            prevState = new DraggableState(draggable);
            draggable.applyState(slotState);
            draggable.OnEnterSlot(this);
            slotDraggable = draggable;

            //If insertion sound of slot is set, then play it
            if(insertionSound && !draggable.slotInSound)
            {
                // The sound is skipped when the draggable's slotInSound is set.
                insertionSound.Play(SoundType.INSERTION);
            }

            //Smoothly bring draggable into the slot
            Vector2 targetPos = Vector2.zero;
            // The draggable glides to Vector2.zero over 0.5 seconds.
            coroutine = StartCoroutine(slotDraggable.MoveSmoothly(targetPos, 0.5f));

            if(parent.gameObject.layer == Constants.LAYER_9_CHARACTER && transform.name == "Mouth")
            {
                if(draggable.ID == ObjectID.FOOD || draggable.ID == ObjectID.COFFEE_MUG)
                {
                    //Fade out every sprite of the eaten object
                    SpriteRenderer[] spriteRenderers = draggable.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                    {
                        StartCoroutine(FadeOut(spriteRenderer, eatingAnimationSpeed));
                    }

                    //Lock x and y axis to prevent object from moving to front of character during eating animation
                    slotDraggable.lockXAxis = slotDraggable.lockYAxis = true;

                    //Force draggable to render in the back so that it does not cover the front of the character during eating animation
                    SpriteRenderer[] sr = slotDraggable.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spriteRenderer in sr)
                    {
                        // Moves the eaten item's sprites to the GameObjects sorting layer.
                        spriteRenderer.sortingLayerName = SortingLayer.GameObjects.ToString();
                    }
                    // Clearing the reference leaves the mouth free, so CanTake accepts the next
                    // item and OverlapPoint returns false while the eaten item fades.
                    slotDraggable = null;
                }
            }
        }

        IEnumerator FadeOut(SpriteRenderer spriteRenderer, float duration)
        {
            float progress = 0;
            Color currColor = spriteRenderer.color;
            // Subtracts 1 from alpha only, so a colour with alpha 1 fades to the same colour with
            // alpha 0.
            Color transparent = currColor - new Color(0, 0, 0, 1);

            

            // With the 1-second eating speed, after 0.5 s percent is 0.5 and alpha is halfway; the
            // clamp makes the last frame land on full transparency.
            while(progress <= duration)
            {
                progress += Time.deltaTime;
                float percent = Mathf.Clamp01(progress / duration);
                spriteRenderer.color = Color.Lerp(currColor, transparent, percent);
                yield return null;
            }
        }

        /// <summary>
        /// Disabling moves the slot to layer 12, off the slot layer used for mouse events.
        /// </summary>
        public void SetEnable(bool enable)
        {
            gameObject.layer = enable ? 
                Constants.LAYER_11_SLOTS : Constants.LAYER_12;
        }

        /// <summary>
        /// Notifies the parent and the draggable, passing the saved prevState, and stops the glide
        /// so it does not keep moving the released item.
        /// </summary>
        public override Draggable TakeOut()
        {
            parent.OnChildSlotTakeOut(this, slotDraggable);
            slotDraggable.OnExitSlot(this, prevState);
            StopCoroutine(coroutine);

            // Copied before clearing so the caller still receives the item.
            Draggable tempDraggable = slotDraggable;
            slotDraggable = null;
            //If plucking sound of slot is set, then play it
            if(pluckingSound)
            {
                pluckingSound.Play(SoundType.PLUCK);
            }
            return tempDraggable;
        }

        public override Draggable GetDraggable()
        {
            return slotDraggable;
        }
    }
}
