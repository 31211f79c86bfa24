/// <summary>
/// Declares three parameterless calls a scene time display offers: SetActive, OnReset and SetTime.
/// </summary>
public interface ISceneTimeDisplay {
    void SetActive();
    void OnReset();
    void SetTime();
}
