/*
 * Keeps a reusable set of bullet objects: Awake registers the static instance and creates
 * numberOfBullets inactive copies, and FireBullet hands out the first inactive one, adding a new
 * one when all are in use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    private static PoolManager instance;
    [SerializeField] private int numberOfBullets = 50;
    List<GameObject> bulletPool;

    [SerializeField] Transform bulletParent;
    [SerializeField] GameObject bulletPrefab;

    public static PoolManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        bulletPool = new List<GameObject>();

        GenerateBullets(numberOfBullets);
    }

    void GenerateBullets(int numberOfBullets)
    {
        for (int i = 0; i < numberOfBullets; i++)
        {
            GameObject bullet = Instantiate(bulletPrefab, bulletParent);
            bullet.SetActive(false);
            bulletPool.Add(bullet);
        }
    }

    public GameObject FireBullet()
    {
        bool anyDeactivatedBullets = bulletPool.Any(bullet => !bullet.activeSelf);

        if (!anyDeactivatedBullets)
        {
            GenerateBullets(1);
        }

        // An object stays free until the caller activates it, so two calls without activation in
        // between return the same bullet; with 50 bullets all active, a 51st is created and
        // returned.
        GameObject bullet = bulletPool.FirstOrDefault(bullet => !bullet.activeSelf);
        return bullet;
    }
}
