/*
 * Per-opponent tuning values that BaseRunAI.Reset copies onto a BaseRun.
 */
using UnityEngine;

[System.Serializable]
public class BaseAIDATA
{
    public float m_jump;
    public float m_baseSpeed;
    public float m_incrementRatio;
    public float m_targetBooster;
}
