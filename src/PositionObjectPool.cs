/*
 * Keeps a pool of copies of one component's GameObject under this object, built on ObjectPool<T>.
 * Initialize must run before PopBattleObj or PushBattleObj. Its factory clones the template,
 * parents the clone here and leaves it inactive. Pop moves an item to the requested world position
 * and activates it, and Push deactivates an item before returning it to the pool.
 */
using UnityEngine;

public class PositionObjectPool<T> : MonoBehaviour 
    where T : MonoBehaviour {

    ObjectPool<T> positionObjectPool;

    public void Initialize(T battleObj, short firstCount, short allocCount)
    {
        positionObjectPool = new ObjectPool<T>(firstCount, allocCount, () => {
            GameObject newGameObj = GameObject.Instantiate(battleObj.gameObject);
            newGameObj.transform.SetParent(this.transform);
            newGameObj.transform.localPosition = this.transform.localPosition;

            T newBattleObj = newGameObj.GetComponent<T>();

            newGameObj.SetActive(false);
            return newBattleObj;
        });
    }

    public virtual T PopBattleObj(Vector2 spawnPos)
    {
        T target = positionObjectPool.Pop();
        target.transform.position = spawnPos;
        target.gameObject.SetActive(true);

        return target;
    }

    public virtual void PushBattleObj(T target)
    {
        target.gameObject.SetActive(false);

        positionObjectPool.Push(target);
    }

    private void OnDestroy()
    {
    }
}
