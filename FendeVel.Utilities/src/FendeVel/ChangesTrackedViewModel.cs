/*
 * View model that sets HasChanges on its first property change and raises one notification for it
 * until UnsetHasChanges clears the flag.
 */
namespace FendeVel
{
   public abstract class ChangesTrackedViewModel : ViewModel
   {
      private bool _HasChanges;
      public bool HasChanges
      {
         get => _HasChanges;
      }

      protected override void OnPropertyChanged(string PropertyName = null, bool UpdateCommandsState = false)
      {
         base.OnPropertyChanged(PropertyName, UpdateCommandsState);
         if (_HasChanges) return;
         _HasChanges = true;
         // Calling the base directly keeps this notification from re-entering the override.
         base.OnPropertyChanged(nameof(HasChanges), true);
      }

      public void UnsetHasChanges()
      {
         if (!_HasChanges) return;
         _HasChanges = false;
         base.OnPropertyChanged(nameof(HasChanges), true);
      }

      protected ChangesTrackedViewModel() : base(true) { }
   }
}
