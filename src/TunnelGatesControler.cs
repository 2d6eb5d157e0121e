using UnityEngine;

/// <summary>
/// Gates at a tunnel's mouth, one per lane (left to right): one random gate is open, the others
/// are closed.
/// </summary>
public class TunnelGatesControler : MonoBehaviour
{
    public GameObject[] i_objClosedGates;

    public int openGateIndex;

    public void Init(Vector3 pos)
    {
        openGateIndex = Random.Range(0, DynamicPlatform.lineCount);
        for (int i = 0; i < i_objClosedGates.Length; ++i)
        {
            i_objClosedGates[i].SetActive(i != openGateIndex);
        }
    }
}
