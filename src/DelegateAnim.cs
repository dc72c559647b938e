/// <summary>
/// Calls its handler with the stored data on the first read of IsEnded and always reports ended, so
/// in a sequence it is an instant step. The parameterless form passes null data.
/// </summary>
public class DelegateAnim : ICardAnim {
    DelegateAnimHandler mHandler;
    object mData;
    bool mIsRun;

    public DelegateAnim(DelegateAnimHandler handler, object data) {
      mHandler = handler;
      mData = data;
    }

    public DelegateAnim(DelegateAnimEmptyHandler d) {
      mHandler = (data) => { d (); };
      mData = null;
    }

    public Holoville.HOTween.IHOTweenComponent CreateTweener() {
      return null;
    } 

    #region ICardAnim implementation
    public bool IsEnded {
      get {
          if (!mIsRun) {
            mIsRun = true;
            mHandler (mData);
          }
          return true;
      }
    }
    #endregion
}
