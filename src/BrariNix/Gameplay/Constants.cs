namespace BrariNix.Gameplay
{
    public static class Constants
    {
        // USER LAYERS
        public const int LAYER_8_GROUND = 8;

        // 9 - 11 USER LAYERS

        /// <summary>
        /// Separate layers are required since characters are above and below other game objects
        /// </summary>
        public const int LAYER_9_CHARACTER = 9;

        /// <summary>
        /// Should include only a empty game object that handles all population and extraction
        /// </summary>
        public const int LAYER_10_EVENT_SYSTEM = 10;

        /// <summary>
        /// Should include slot objects and any other object that expects to handle mouse events
        /// </summary>
        public const int LAYER_11_SLOTS =11;

        // 12 - 14 USER LAYERS

        public const int LAYER_12 = 12;
        public const int LAYER_13 = 13;
        public const int LAYER_14 = 14;

        // 15 - 31 USER LAYERS

        public const int LAYER_15 = 15;
        public const int LAYER_16 = 16;
        public const int LAYER_17 = 17;
        public const int LAYER_18 = 18;
        public const int LAYER_19 = 19;
        public const int LAYER_20 = 20;
        public const int LAYER_21 = 21;
        public const int LAYER_22 = 22;
        public const int LAYER_23 = 23;
        public const int LAYER_24 = 24;
        public const int LAYER_25 = 25;
        public const int LAYER_26 = 26;
        public const int LAYER_27 = 27;
        public const int LAYER_28 = 28;
        public const int LAYER_29 = 29;
        public const int LAYER_30 = 30;
        public const int LAYER_31 = 31;

        /// <summary>
        /// Ensures traversal to items will be first in the event system queue
        /// </summary>
        public const int EVENT_ORDER_HOLDABLE = 0;

        /// <summary>
        /// Ensures traversal to characters will be second in the event system queue
        /// </summary>
        public const int EVENT_ORDER_CHARACTER = 1;

        /// <summary>
        /// Ensures traversal to other items will be last in the event system queue
        /// </summary>
        public const int EVENT_ORDER_DEFAULT = 2;

        public const int EVENT_ORDER_SCROLLER = 4;

        public static readonly ObjectID[] CHARACTER_SLOT_IDS = new ObjectID[] { ObjectID.FOOD, ObjectID.HAT, ObjectID.Bag };
        public static readonly ObjectID[] TRAIN_SLOT_IDS = new ObjectID[] { ObjectID.CHARACTER };
        public static readonly ObjectID[] SEAT_SLOT_IDS = new ObjectID[] { ObjectID.CHARACTER };
        public static readonly ObjectID[] BIN_SLOT_IDS = new ObjectID[] { ObjectID.FOOD };
    }
}
