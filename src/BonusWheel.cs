/*
 * Spins a wheel to a prize chosen elsewhere. Rotate opens the result dialog shrunk to zero scale,
 * then tweens the wheel's z rotation for four seconds with ease-out. OnFinish fills the dialog
 * with the prize, shows it, and releases the collider lock set before the spin.
 */
using UnityEngine;

public class BonusWheel : MonoBehaviour 
{
    private float stop_angle;
    private WheelPrize prize;
    private WheelResultDialog resultDialog;

	// Use this for initialization
	void Start () 
    {
	}

    public void Rotate(WheelPrize prize)
    {
        this.prize = prize;
        resultDialog = DialogManager.ShowDialog(EDialogType.WheelResultDialog, null) as WheelResultDialog;
        resultDialog.scaleObject.transform.localScale = Vector3.zero;
        // Each prize sits 60 degrees apart: id 1 stops at 0 and id 3 at 120.
        stop_angle = (prize.id - 1) * 60;
        RotateWheel();
    }

    private void RotateWheel()
    {
        // Ten full turns are added, plus an integer offset from -15 to 14. For id 3 the end angle
        // falls between 3705 and 3734, which is 105 to 134 degrees once reduced modulo 360.
        float new_angle = stop_angle + 360 * 10 + Random.Range(-15, 15);

        TweenValue tweenVal = TweenValue.Begin(gameObject, 4f, 0, new_angle);
        tweenVal.method = UITweener.Method.EaseOut;
        tweenVal.OnValueChange = OnRotate;
        tweenVal.onFinishAction = OnFinish;
    }

    private void OnRotate(float val)
    {
        transform.localEulerAngles = new Vector3(0, 0, val);
    }

    private void OnFinish()
    {
        resultDialog.InitContent(prize);
        resultDialog.CustomShowDialog();
        // This clears the collider lock that DailyBonusController.OnClickSpin sets before
        // spinning.
        Transition.SetLockCollider(false);
        
    }
    
}

public class WheelPrize
{
    public int id;
    public ECurrencyType prizeType;
    public int count;
}
