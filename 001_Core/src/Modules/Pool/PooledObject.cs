/*
 * Pooled component: ReturnToPool hands its GameObject to the pool module under poolId, while
 * OnPool and OnUnPool are empty overridable hooks.
 */
using UnityEngine;
using Core.DataTypes;
using Core.Interface;

namespace Modules.Pool
{
    public class PooledObject : MonoBehaviour
    {
        public GenericId poolId { get; set; }

        public virtual void OnPool()
        {

        }

        public virtual void OnUnPool()
        {

        }

        public void ReturnToPool()
        {
            GameEngine.Module<IPoolModule>().Pool(poolId, gameObject);
        }
    }
}
