/*
 * Each constructor call instantiates the RewardVideo prefab and records the newest manager in
 * _instance. GetRewardVideo parents that object under PluginManager and returns its RewardVideo
 * component.
 */
using UnityEngine;

namespace BrivaRex
{
    public class VideoManager
    {
        private static VideoManager _instance;
        public readonly GameObject gameObject;

        public VideoManager()
        {
            _instance = this;
            gameObject = Object.Instantiate(Resources.Load<GameObject>("Prefabs/RewardVideo"));
        }

        internal RewardVideo GetRewardVideo()
        {
            gameObject.transform.parent = PluginManager.Instance.transform;

            return gameObject.GetComponent<RewardVideo>();
        }
    }
}
