/*
 * Gives each manager type a single static instance: Create adds the component to a GameObject,
 * registers it as that type's Instance, then calls the subclass's Initialize.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Managers
{
  public abstract class Manager : MonoBehaviour
  {
    protected abstract void Initialize();
    public static void Create<T>(GameObject target) where T : Manager<T>
    {
      Manager m = target.AddComponent<T>();
      // Registration runs before Initialize, so Initialize code that goes through the static
      // Instance, as LocalizationManager's does, finds it already set.
      m.InitializeInternal();
      m.Initialize();
    }
    protected abstract void InitializeInternal();
  }

  public abstract class Manager<T> : Manager where T : Manager
  {
    static T s_instance;
    protected static T Instance { get { return s_instance; } }
    protected sealed override void InitializeInternal()
    {
      if (s_instance != null)
      {
        // A second instance logs an exception but is still stored, replacing the earlier one.
        Framework.Console.LogException(this, Framework.ConsoleCategory.Exception, new System.InvalidOperationException("Cannot create more than one instance of " + GetType().Name + "!"));
      }
      s_instance = this as T;
    }
  }
}
