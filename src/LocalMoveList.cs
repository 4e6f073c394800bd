/*
 * Every updateTime seconds, jumps the object to a random whole-number offset from the local
 * position it had at Start. The integer Random.Range excludes its maximum, so the defaults give
 * offsets 0 to 9 on each axis.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class LocalMoveList : MonoBehaviour
{

    public int minX; // X座標のランダムな最小値

    public int maxX = 10; // X座標のランダムな最大値

    public int minY; // Y座標のランダムな最小値

    public int maxY = 10; // Y座標のランダムな最大値

    public float updateTime = 1f; // 移動間隔

    private Vector2 start_pos;


    void Start() {

        start_pos = transform.localPosition;


        this.UpdateAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds( updateTime ) )
            .Subscribe(_ => {
                int ran_x = UnityEngine.Random.Range(minX,maxX);
                int ran_y = UnityEngine.Random.Range(minY,maxY);
                // Assigning a Vector2 sets the local z to 0.
                transform.localPosition = new Vector2(ran_x,ran_y) + start_pos;

            })
            .AddTo(this);
    }


}
