/*
 * Drives the step-by-step tutorial hand and guide mask. Init registers this component as the
 * shared instance and restores the last saved step from PlayerPrefs. Each CheckHelp call stores
 * and saves the new step, then does one of two things. For guiding steps it starts a looping hand
 * animation over the given targets and turns on GameCtrl's guide mask. For ending steps it stops
 * the animation and hides both. The hand comes from GameMain in Start, and each animated step
 * cancels its running tweens before starting new ones.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 帮助界面
/// </summary>
public class HelpUI : MonoBehaviour
{

    /// <summary>
    /// Set only in Init, so GetInstance returns null until Init has run on this component.
    /// </summary>
    private static HelpUI instance;
    public GameObject hand;
    public GameObject target1;
    public GameObject target2;
    private int stepNum = 1;//指引步骤
    public int StepNum {
        get { return stepNum; }
        set { stepNum = value; } 
    }

    public static HelpUI GetInstance() {
        return instance;
    }

    public void Init() {
        instance = this;
        // Defaults to 1 when the key was never saved, so a fresh install starts at the first guide
        // step.
        StepNum = PlayerPrefs.GetInt("helpStepNum", 1);
        Debug.Log("   StepNum "+ StepNum);
    }

    /// <summary>
    /// Cases 1 to 3 read both targets and case 6 reads target1, so callers must pass those targets
    /// for those steps. Omitted targets overwrite the public fields with null.
    /// </summary>
    public void CheckHelp(int stap, GameObject m_target1 = null, GameObject m_target2 = null) {
        target1 = m_target1;
        target2 = m_target2;
        StepNum = stap;
        // The step is saved before anything is shown, so even steps 4, 5 and 7 (no hand) are what
        // Init restores next time.
        PlayerPrefs.SetInt("helpStepNum", StepNum);
        Debug.Log("-----------------------------------CheckHelp- stap "+ stap); 
        Vector3 posStart;
        Vector3 posEnd;
        // With offset 0.5, case 1 and a target2 at (2,3,0), posEnd is (2,3,0) + (0,-1.5,0) +
        // (0.5,0,0) = (2.5,1.5,0), slightly below and right of the target.
        float offset = 0.5f;
        switch (StepNum)
        {
            case 1://合并 或  清除障碍
                // The hand may still carry a looping tween from an earlier step. Cancelling first
                // keeps two move tweens from fighting over its position.
                LeanTween.cancel(hand);
                hand.SetActive(true);
                posStart = target1.transform.position + Vector3.down * offset;
                posEnd = target2.transform.position + Vector3.down * offset * 3 + Vector3.right * offset;
                hand.transform.position = posStart;
                // setRepeat(-1) loops forever. The tween only stops through LeanTween.cancel on
                // the hand, as in steps 4 and 7 or the next animated step.
                LeanTween.move(hand, posEnd, 1.7f).setRepeat(-1);
                GameCtrl.GetInstance().guideMask.SetActive(true);
                GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(1, target1.GetComponent<Image>(), target2.GetComponent<Image>());
                break;
            case 2://穿过道具合并
                LeanTween.cancel(hand);
                hand.SetActive(true);
                posStart = target1.transform.position + Vector3.down * offset;
                posEnd = target2.transform.position + Vector3.up * offset+ Vector3.right * offset;
                hand.transform.position = posStart;
                LeanTween.move(hand, posEnd, 1.7f).setRepeat(-1);
                GameCtrl.GetInstance().guideMask.SetActive(true);
                GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(2, target1.GetComponent<Image>(), target2.GetComponent<Image>());
                break;
            case 3://祝福道具删除障碍
                LeanTween.cancel(hand);
                hand.SetActive(true);
                posStart = target1.transform.position + Vector3.down * offset;
                posEnd = target2.transform.position;
                hand.transform.position = posStart;
                LeanTween.move(hand, posEnd, 1.7f).setRepeat(-1);
                GameCtrl.GetInstance().guideMask.SetActive(true);
                GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(3, target1.GetComponent<Image>(), target2.GetComponent<Image>());
                break;
            case 4://结束
                LeanTween.cancel(hand);
                hand.SetActive(false);
                GameCtrl.GetInstance().guideMask.SetActive(false);
                break;
           // Step 5 changes nothing on screen, so whatever hand and mask the previous step left
           // stay as they were.
           case 5:// 条件不满足
                break;
            case 6://红包指引
                LeanTween.cancel(hand);
                // The hand is moved under this component's transform before positioning, so it
                // renders with the help UI rather than its former parent.
                hand.transform.parent = transform;
                hand.SetActive(true);
                posStart = target1.transform.position + Vector3.down * offset + Vector3.right * offset;
                hand.transform.position = posStart;
                // A pulsing scale to 1.3 every 0.5 s marks a single target instead of a drag path,
                // which is why case 6 needs no target2.
                LeanTween.scale(hand, Vector3.one * 1.3f, 0.5f).setRepeat(-1);
                GameCtrl.GetInstance().guideMask.SetActive(true);
                GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(6, target1.GetComponent<Image>());
                break;
            case 7://结束
                LeanTween.cancel(hand);
                hand.SetActive(false);
                GameCtrl.GetInstance().guideMask.SetActive(false);
                break;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any hand assigned in the inspector with GameMain's shared hand, the same object
        // RedEnvelopeUI animates and hides.
        hand = GameMain.GetInstance().hand;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
