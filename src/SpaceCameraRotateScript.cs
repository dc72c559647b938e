/*
 * Slowly tumbles and drifts the object, applying a rotation each frame that eases from one random
 * vector to the next.
 */
using UnityEngine;

public class SpaceCameraRotateScript : MonoBehaviour {
  public float velocity;
  public Vector3 RotationVector;
  private Vector3 mPrevVector;
  private Vector3 mNextVector;
  private float mLastChangeTime;

  public float ChangeEvery = 10.0f;
  public float AnimTime = 1.0f;
  public float RotationScale = 1.0f;
  public string DisableRotatePrefs = "spacecamera.disablerotate";

  public void Start() {
    // A positive stored preference scales every rotation vector to zero, so the object stays at
    // its random starting orientation and does not drift.
    if (PlayerPrefs.GetInt(DisableRotatePrefs, 0) > 0) {
      RotationScale = 0.0f;
    }
    GameObject thisObject = this.gameObject;
    thisObject.transform.rotation = UnityEngine.Random.rotation;
    RotationVector = UnityEngine.Random.insideUnitSphere * RotationScale;
    ChangeNow();
  }

  private void ChangeNow()
  {
    mLastChangeTime = Time.time;
    mPrevVector = RotationVector;
    mNextVector = UnityEngine.Random.insideUnitSphere * RotationScale;
  }

  public void Update() {
    float time = Time.time;
    if (time > mLastChangeTime + ChangeEvery) {
      ChangeNow();
    }
    // For AnimTime seconds after each change the rotation blends from the old vector to the new
    // one; for example, with an AnimTime of 1 it is halfway there after 0.5 s.
    RotationVector = Vector3.Lerp(mPrevVector, mNextVector, Mathf.Clamp01((time - mLastChangeTime)/AnimTime));
    GameObject thisObject = this.gameObject;
    thisObject.transform.Rotate(RotationVector);
    thisObject.transform.Translate(RotationVector * -velocity);
  }
}
