/*
 * Relays integer animation events to the in-game systems by casting each value to AnimationType
 * and switching on it. A special jump's start plays a camera animation, slows time, lowers music
 * pitch and blows up nearby platforms. Its end finishes the slowdown. Landing from a special jump
 * restores time scale and pitch at once. None, Jump_Up and Jump_End do nothing.
 */
using UnityEngine;
using System;
using tangent.tomrun.sound;

public class AnimatorProcessor : MonoBehaviour {
    /// <summary>
    /// Values follow declaration order, with None at -1 and Run at 0 up to Jump_End at 5; an
    /// animation event passing 1, for example, selects JumpSp_Start.
    /// </summary>
    public enum AnimationType
    {
        None = -1,
        Run,
        JumpSp_Start,
        JumpSp_End,
        Jump_Up,
        Jump_Down,
        Jump_End
    
    }

    protected TomInGameManager gameManager;
    static Action ub;

    [Range(0, 1)]
    public float m_StartTimeScale = 0.2f;
    [Range(0, 1)]
    public float m_EndTimeScale = 0.1f;
    [Range(0, 1)]
    public float m_BGMPitchValue = 0.8f;
    
    // Use this for initialization
    void Start () {
        // The cast throws if InGameManager.Instance is not a TomInGameManager.
        gameManager = (TomInGameManager)InGameManager.Instance;
	}
	
    
    public void AnimationEvent(int type)
    {
        AnimationType aniType = (AnimationType)type;
        switch (aniType)
        {
            case AnimationType.Run:
                gameManager.m_runner.isStartRun = true;
                break;
            case AnimationType.JumpSp_Start:
                gameManager.PlayAnimation("Camera_Jump_Sp", 0);
                // The lambda passed here sets music pitch back to 1 when InGameTimeManager invokes
                // it, undoing the lowered pitch set on the next line.
                InGameTimeManager.Instance.StartTimeScale(m_StartTimeScale, m_EndTimeScale, () => { tangent.tomrun.sound.SoundManager.Instance.ChangePitch(1); } );
                tangent.tomrun.sound.SoundManager.Instance.ChangePitch(m_BGMPitchValue);
                DynamicPlatform.Instance.Blowup(transform.position, 30, 2500, 2);
                break;
            case AnimationType.JumpSp_End:
                InGameTimeManager.Instance.FinishTimeScale();
                break;
            case AnimationType.Jump_Down:
                // 스페셜 점프는 착지시 카메라버그가 있어 임시조치시킴
                if (gameManager.m_runner.GetJumpType() == TomRunnerController.JUMPTYPE.SPECIAL)
                {
                    gameManager.m_runner.SpecialJumpEnd();
                    InGameTimeManager.Instance.SetTimeScale(1);
                    SoundManager.Instance.ChangePitch(1);
                }
                break;
        }
    }
}
