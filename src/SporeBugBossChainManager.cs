/*
 * Builds a trail of spawned segments that follows a target. InitElements creates chainSize copies
 * of chainElement at the spawn point, and each frame Update pulls the head toward howToFollow and
 * lets each later segment trail the one ahead of it. When the target becomes null, or
 * ForceDeletion is called, each segment is replaced by a pooled explosion and destroyed.
 * InitElements must run before Update does anything, either from Start through autoInit or by an
 * outside call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SporeBugBossChainManager : MonoBehaviour {

    List<GameObject> chain;
    public int chainSize;
    public GameObject chainElement;
    public GameObject howToFollow;
    Vector2 basePosition;
    public float speed;
    public bool unParent;
    public bool shouldReturn = true;
    bool hasInited;
    public bool autoInit = true;
	/// <summary>
	/// Looked up by tag in Start, after the autoInit call, so it is not set before Start has run.
	/// </summary>
	ExplosionPooler expPool;
 
    // Use this for initialization
    void Start () {
        if(autoInit) {
            InitElements();
        }

		expPool = GameObject.FindGameObjectWithTag("EnemyExplosionPool").GetComponent<ExplosionPooler>();
    }

    public void InitElements() {
        basePosition = transform.position;
        chain = new List<GameObject>();

        for (int i = 0; i < chainSize; i++) {
            var g = (GameObject) Instantiate(chainElement, basePosition, Quaternion.identity);
 
            if(!unParent) {
                g.transform.parent = this.transform;
            }

            g.transform.localScale = new Vector3(1f,1f,1f);

            chain.Add(g);
        }

        hasInited = true;
 
    }

    /// <summary>
    /// Target position at the last frame the chain advanced; it starts at the origin.
    /// </summary>
    Vector3 lastPos;

    // Update is called once per frame
    void Update () {

        if(!hasInited) {
            return;
        }

        if(howToFollow != null) {

            // The chain only advances once the target has moved at least 1 unit since the last
            // advance.
            if(Vector2.Distance(lastPos, howToFollow.transform.position) < 1f) {
                return;
            }


            chain[0].transform.position = Vector2.MoveTowards(chain[0].transform.position, howToFollow.transform.position, speed);

            // Walked back to front so each segment lerps toward where its predecessor was before
            // that predecessor moves this frame; the integer spin ranges from -5 to 4 degrees.
            for (int i = chain.Count - 1; i > 0; i--) {     
                chain[i].transform.position = Vector2.Lerp(chain[i].transform.position, chain[i-1].transform.position, Time.deltaTime*speed);
                chain[i].transform.Rotate(Vector3.forward,Random.Range(-5,5));

                // A segment within 5 units of the head snaps back to the spawn point, and the
                // break leaves the segments ahead of it unmoved this frame.
                if(Vector2.Distance(chain[i].transform.position, chain[0].transform.position) < 5f && shouldReturn) {
                    chain[i].transform.position = basePosition;
                    break;
                }
            }

            lastPos = howToFollow.transform.position;
        } else {
            
            for(int i = 0; i < chain.Count; i++) {
				expPool.GenerateEffectExplosion(chain[i].transform.position,2);
                Destroy(chain[i].gameObject);
            }
            chain.Clear();
        }
    }

    public void ForceDeletion() {
        for(int i = 0; i < chain.Count; i++) {
			expPool.GenerateEffectExplosion(chain[i].transform.position,2);
            Destroy(chain[i].gameObject);
        }
    }
}
