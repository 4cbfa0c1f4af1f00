/*
 * Backs the custom wipe-method editor window. It loads the custom methods from
 * ICustomMethodsService each time the window is activated, and lets the user add, delete and
 * rename methods, reorder and generate wipe steps, and edit pattern bits. Apply and OK save
 * through the same service, while Close and deactivation roll it back. Selection cascades through
 * the overridden RaisePropertyChanged: choosing a method selects its first step, and choosing a
 * step loads its bit count and hooks its bit collection. Edits set IsApplyable, which is the only
 * condition for ApplyMethodsCommand. View must be assigned before a command closes the window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.ControlPanelModule.Properties;
using ShredderUIWpf.ControlPanelModule.Services;
using SettingsConfiguration.CustomMethodConfigure;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using ShredderUIWpf.ControlPanelModule.Views;

namespace ShredderUIWpf.ControlPanelModule.ViewModels
{
    public class CustomMethodsViewModel : NotificationObject
    {
        #region private fields
        /// <summary>
        /// Selected method; the step commands act on its WipeSteps, and changing it through the
        /// property resets the selected step.
        /// </summary>
        private Methods _currentMethod;
        private Methods _prevMethod;
        private ObservableCollection<WipeStep> _prevWipeSteps;
        /// <summary>
        /// Selected step; new steps are inserted in front of it, and the pattern commands edit it
        /// when it is a PatternWipeStep.
        /// </summary>
        private WipeStep _currentWipeStep;
        private IEventAggregator _eventAggregator;
        private ICustomMethodsService _customMethodsService;
        private DelegateCommand<WipeStep> _wipeStepCloseCommand;
        private DelegateCommand<WipeStep> _wipeStepUpCommand;
        private DelegateCommand<WipeStep> _wipeStepDownCommand;
        private DelegateCommand<SmartBool> _patternBitChangedCommand;
        private DelegateCommand _closeMethodsCommand;
        private ICommand _applyMethodsCommand;
        private ICommand _activatedWindowCommand;
        private ICommand _deactivatedWindowCommand;
        private ICommand _disableRenameMethodCommand;
        private ICommand _renameMethodCommand;
        private ICommand _newMethodCommand;
        private ICommand _deleteMethodCommand;
        private ICommand _newPatternCommand;
        private ICommand _newRandomCommand;
        private ICommand _generateRandomStepCommand;
        private ICommand _randomPatternCommand;
        private ICommand _allOneCommand;
        private ICommand _allZeroCommand;
        private ICommand _commitMethodsCommand;
        /// <summary>
        /// Number of steps GenerateRandomStepCommand produces; the constructor starts it at 1.
        /// </summary>
        private int _generateRandomStepCount;
        /// <summary>
        /// Bit length of the selected pattern step; writing it through the property resizes that
        /// step's bits, while selecting a step sets this field directly.
        /// </summary>
        private int _bitCount;
        private bool _isRenaming;
        private bool _isCommitted;
        /// <summary>
        /// True once something has been edited since the last load, apply or close; gates
        /// ApplyMethodsCommand.
        /// </summary>
        private bool _isApplyable;
        private ObservableCollection<Methods> _methods;
        #endregion
        #region template overrides
        /// <summary>
        /// Window closed by the Close and OK commands; it has to be set before either of them runs.
        /// </summary>
        public CustomMethodsView View { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// No methods are loaded here; they arrive when ActivatedWindowCommand runs. Setting
        /// IsRenaming already creates RenameMethodCommand, so its can-execute state can be
        /// refreshed.
        /// </summary>
        public CustomMethodsViewModel(IEventAggregator eventAggregator,ICustomMethodsService customMethodsService)
        {
            _eventAggregator = eventAggregator;
            _customMethodsService = customMethodsService;
            GenerateRandomStepCount = 1;
            IsRenaming = false;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Rebuilds the list from the service and selects the first method, or null when there is
        /// none, which cascades to the step selection.
        /// </summary>
        private void RequestMethods()
        {
            Methods = new ObservableCollection<Methods>(_customMethodsService.GetAllMethods());
            CurrentMethod = Methods.FirstOrDefault();
        }
        #endregion

        #region properties
        /// <summary>
        /// Also raises IsNotRenaming, which is computed from this value, and re-evaluates
        /// RenameMethodCommand, which is disabled while renaming.
        /// </summary>
        public bool IsRenaming
        {
            get { return _isRenaming; }
            set
            {
                _isRenaming = value;
                RaisePropertyChanged(() => IsRenaming);
                RaisePropertyChanged(() => IsNotRenaming);
                ((RenameMethodCommand as DelegateCommand)).RaiseCanExecuteChanged();
            }
        }

        public bool IsNotRenaming { get { return !IsRenaming; } }

        public ObservableCollection<Methods> Methods
        {
            get { return _methods; }
            set { _methods = value; RaisePropertyChanged(() => Methods); }
        }

        /// <summary>
        /// Delete and Rename both need a selected method, so their can-execute state is refreshed;
        /// the notification also runs the CurrentMethod branch of the RaisePropertyChanged
        /// override.
        /// </summary>
        public Methods CurrentMethod
        {
            get { return _currentMethod; }
            set
            {
                _currentMethod = value;
                RaisePropertyChanged(() => CurrentMethod);
                (DeleteMethodCommand as DelegateCommand).RaiseCanExecuteChanged();
                (RenameMethodCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        public WipeStep CurrentWipeStep
        {
            get { return _currentWipeStep; }
            set { _currentWipeStep = value; RaisePropertyChanged(() => CurrentWipeStep); }
        }

        public int GenerateRandomStepCount
        {
            get { return _generateRandomStepCount; }
            set { _generateRandomStepCount = value; RaisePropertyChanged(() => GenerateRandomStepCount); }
        }

        /// <summary>
        /// Setting the count counts as an edit; the RaisePropertyChanged override then grows or
        /// trims the selected pattern to this many bits.
        /// </summary>
        public int BitCount
        {
            get { return _bitCount; }
            set { _bitCount = value; RaisePropertyChanged(() => BitCount);  IsApplyable = true; }
        }

        #endregion

        #region commands
        public DelegateCommand<WipeStep> WipeStepCloseCommand
        {
            get
            {
                // Commands are created on first access and cached, so bindings and
                // RaiseCanExecuteChanged calls always see the same instance.
                if (_wipeStepCloseCommand == null) _wipeStepCloseCommand = new DelegateCommand<WipeStep>(OnWipeStepCloseCommandExecuted);
                return (_wipeStepCloseCommand);
            }
        }
        /// <summary>
        /// Assumes CurrentMethod is not null.
        /// </summary>
        private void OnWipeStepCloseCommandExecuted(WipeStep wipestep)
        {
            CurrentMethod.WipeSteps.Remove(wipestep);
            IsApplyable = true;
        }

        public DelegateCommand<WipeStep> WipeStepUpCommand
        {
            get
            {
                if (_wipeStepUpCommand == null) _wipeStepUpCommand = new DelegateCommand<WipeStep>(OnWipeStepUpCommandExecuted);
                return (_wipeStepUpCommand);
            }
        }
        private void OnWipeStepUpCommandExecuted(WipeStep wipestep)
        {
            var moveFrom = CurrentMethod.WipeSteps.IndexOf(wipestep);
            // IndexOf gives -1 for a step not in the list and 0 for the first step; both stay in
            // place, while a step at index 2 moves to 1.
            if (moveFrom > 0)
            {
                CurrentMethod.WipeSteps.Move(moveFrom, moveFrom - 1);
                IsApplyable = true;
            }
        }

        public DelegateCommand<WipeStep> WipeStepDownCommand
        {
            get
            {
                if (_wipeStepDownCommand == null) _wipeStepDownCommand = new DelegateCommand<WipeStep>(OnWipeStepDownCommandExecuted);
                return (_wipeStepDownCommand);
            }
        }
        /// <summary>
        /// Moves a step one place later. The last step, or a step not in the list (index -1), is
        /// left unchanged.
        /// </summary>
        private void OnWipeStepDownCommandExecuted(WipeStep wipestep)
        {
            var moveFrom = CurrentMethod.WipeSteps.IndexOf(wipestep);
            if (moveFrom >= 0 && moveFrom < CurrentMethod.WipeSteps.Count - 1)
            {
                CurrentMethod.WipeSteps.Move(moveFrom, moveFrom + 1);
                IsApplyable = true;
            }
        }

        public ICommand NewMethodCommand
        {
            get
            {
                if (_newMethodCommand == null) _newMethodCommand = new DelegateCommand(OnNewMethodCommandExecuted);
                return (_newMethodCommand);
            }

        }
        private void OnNewMethodCommandExecuted()
        {
            IsApplyable = true;
            // Finds the lowest free number: with "Custom Method №1" and "Custom Method №2" taken,
            // i ends at 3. Only custom methods are compared, since the service filters out the
            // rest.
            var baseName = "Custom Method №";
            var i = 1;
            var allMethods = _customMethodsService.GetAllMethods();
            while (allMethods.Any(u => u.Name == baseName + i)) i++;
            var newMethod = _customMethodsService.CreateNewMethod(baseName + i);
            // The list is rebuilt so it contains the new method; the method is then selected and
            // rename mode is opened for it right away.
            Methods = new ObservableCollection<Methods>(_customMethodsService.GetAllMethods());
            CurrentMethod = newMethod;
            OnRenameMethodCommandExecuted();
        }

        public ICommand DeleteMethodCommand
        {
            get
            {
                // Enabled only with a selected method; the handler checks again because Execute
                // can also be called directly.
                if (_deleteMethodCommand == null) _deleteMethodCommand = new DelegateCommand(OnDeleteMethodCommandExecuted, () => CurrentMethod != null);
                return (_deleteMethodCommand);
            }

        }
        private void OnDeleteMethodCommandExecuted()
        {
            if (CurrentMethod != null)
            {
                _customMethodsService.DeleteMethod(CurrentMethod);
                Methods = new ObservableCollection<Methods>(_customMethodsService.GetAllMethods());
                // The first remaining method is selected; with none left it is null, which
                // disables Delete and Rename.
                CurrentMethod = Methods.FirstOrDefault();
                IsApplyable = true;
            }
        }

        public ICommand NewPatternCommand
        {
            get
            {
                if (_newPatternCommand == null) _newPatternCommand = new DelegateCommand(OnNewPatternCommandExecuted);
                return (_newPatternCommand);
            }

        }

        private void OnNewPatternCommandExecuted()
        {
            // A new pattern step starts with a single zero byte as its Pattern.
            if (CurrentMethod != null) AddWipeStep(new PatternWipeStep { Pattern = new byte[1] });
        }

        public ICommand NewRandomCommand
        {
            get
            {
                if (_newRandomCommand == null) _newRandomCommand = new DelegateCommand(OnNewRandomCommandExecuted);
                return (_newRandomCommand);
            }

        }

        private void OnNewRandomCommandExecuted()
        {
            // The check for a selected method is done inside AddWipeStep.
            AddWipeStep(new RandomSequenceWipeStep());
        }

        public ICommand GenerateRandomStepCommand
        {
            get
            {
                if (_generateRandomStepCommand == null) _generateRandomStepCommand = new DelegateCommand(OnGenerateRandomStepCommandExecuted);
                return (_generateRandomStepCommand);
            }

        }

        /// <summary>
        /// Replaces every existing step with a freshly generated sequence of
        /// GenerateRandomStepCount steps. The dialog only becomes applyable here if steps were
        /// removed; each added step also sets it. AddWipeStep puts each step before the one added
        /// last, so the sequence is added from its end to keep its order.
        /// </summary>
        private void OnGenerateRandomStepCommandExecuted()
        {
            if (CurrentMethod != null)
            {
                if (CurrentMethod.WipeSteps.Count > 0) IsApplyable = true;
                CurrentMethod.WipeSteps.Clear();
                var generated = RandomSequenceGenerator.GenerateRandomSequence(GenerateRandomStepCount);
                foreach (var item in generated.Reverse())
                {
                    AddWipeStep(item);
                }
            }
        }

        /// <summary>
        /// Adds the step to the selected method, places it in front of the selected step and
        /// selects it; with no method selected nothing happens.
        /// </summary>
        private void AddWipeStep(WipeStep step)
        {
            if (CurrentMethod != null)
            {
                IsApplyable = true;
                CurrentMethod.AddWipeStep(step);
                CurrentMethod.WipeSteps = null;
                // Move takes the new step from its index to the selected step's index and shifts
                // the selected step one place later: with [A,B,C], B selected and D at index 3,
                // the result is [A,D,B,C].
                if (CurrentWipeStep != null && (CurrentMethod.WipeSteps.IndexOf(step) != -1) && (CurrentMethod.WipeSteps.IndexOf(CurrentWipeStep) != -1))
                    CurrentMethod.WipeSteps.Move(CurrentMethod.WipeSteps.IndexOf(step), CurrentMethod.WipeSteps.IndexOf(CurrentWipeStep));
                // Selecting the new step also refreshes BitCount through the override.
                CurrentWipeStep = step;
            }
        }

        public ICommand RandomPatternCommand
        {
            get
            {
                if (_randomPatternCommand == null) _randomPatternCommand = new DelegateCommand(OnRandomPatternCommandExecuted);
                return (_randomPatternCommand);
            }

        }

        private void OnRandomPatternCommandExecuted()
        {
            // The dialog is marked as changed even when the selected step is not a pattern.
            IsApplyable = true;
            var currentPattern = CurrentWipeStep as PatternWipeStep;
            if (currentPattern != null)
            {
                // Integer division sizes the array in whole bytes: 16 bits give 2 bytes, 12 bits
                // give 1, and fewer than 8 give an empty array.
                var resultingBytes = new byte[currentPattern.PatternAsCollection.Count / 8];
                RandomSequenceGenerator.GenerateBytes(resultingBytes);
                currentPattern.Pattern = resultingBytes;
                // BitCount is read back from the new collection, so the override finds the counts
                // equal and resizes nothing; the setter still marks the edit.
                BitCount = currentPattern.PatternAsCollection.Count;
            }
        }

        public DelegateCommand<SmartBool> PatternBitChangedCommand
        {
            get
            {
                if (_patternBitChangedCommand == null) _patternBitChangedCommand = new DelegateCommand<SmartBool>(OnPatternBitChangedCommandExecuted);
                return (_patternBitChangedCommand);
            }
        }

        private void OnPatternBitChangedCommandExecuted(SmartBool value)
        {
            // Flips the clicked bit in place and marks the dialog as changed.
            value.Value = !value.Value;
            IsApplyable = true;
        }

        public ICommand AllOneCommand
        {
            get
            {
                if (_allOneCommand == null) _allOneCommand = new DelegateCommand(OnAllOneCommandExecuted);
                return (_allOneCommand);
            }

        }

        private void OnAllOneCommandExecuted()
        {
            var currentPattern = CurrentWipeStep as PatternWipeStep;
            if (currentPattern != null)
            {
                IsApplyable = true;
                // Shifting right by 3 divides by 8, so as in RandomPatternCommand a partial
                // trailing byte is dropped; 255 sets all eight bits of each byte.
                var resultingBytes = new byte[currentPattern.PatternAsCollection.Count >> 3];
                for (var i = 0; i < resultingBytes.Length; i++)
                {
                    resultingBytes[i] = 255;
                }
                currentPattern.Pattern = resultingBytes;
                BitCount = currentPattern.PatternAsCollection.Count;
            }
        }

        public ICommand AllZeroCommand
        {
            get
            {
                if (_allZeroCommand == null) _allZeroCommand = new DelegateCommand(OnAllZeroCommandExecuted);
                return (_allZeroCommand);
            }
        }
        private void OnAllZeroCommandExecuted()
        {
            var currentPattern = CurrentWipeStep as PatternWipeStep;
            if (CurrentWipeStep is PatternWipeStep)
            {
                IsApplyable = true;
                // Sized like the AllOneCommand array, in whole bytes.
                var resultingBytes = new byte[currentPattern.PatternAsCollection.Count >> 3];
                for (var i = 0; i < resultingBytes.Length; i++)
                {
                    resultingBytes[i] = 0;
                }
                currentPattern.Pattern = resultingBytes;
                BitCount = currentPattern.PatternAsCollection.Count;
            }
        }

        public ICommand RenameMethodCommand
        {
            get
            {
                // Renaming can start only when it is not already running and a method is selected;
                // the IsRenaming and CurrentMethod setters re-evaluate this.
                if (_renameMethodCommand == null) _renameMethodCommand = new DelegateCommand(OnRenameMethodCommandExecuted, () => !IsRenaming && CurrentMethod != null);
                return (_renameMethodCommand);
            }
        }
        private void OnRenameMethodCommandExecuted()
        {
            if (CurrentMethod != null)
            {
                IsRenaming = true;
            }
        }

        public ICommand DisableRenameMethodCommand
        {
            get
            {
                if (_disableRenameMethodCommand == null) _disableRenameMethodCommand = new DelegateCommand(OnDisableRenameMethodCommandExecuted);
                return (_disableRenameMethodCommand);
            }
        }
        /// <summary>
        /// Ending rename mode counts as an edit; duplicate names are reported by ValidateOverall on
        /// Apply or OK.
        /// </summary>
        private void OnDisableRenameMethodCommandExecuted()
        {
            IsRenaming = false;
            IsApplyable = true;
        }

        public ICommand CommitMethodsCommand
        {
            get
            {
                if (_commitMethodsCommand == null) _commitMethodsCommand = new DelegateCommand(OnCommitMethodsCommandExecuted);
                return (_commitMethodsCommand);
            }
        }

        public ICommand ApplyMethodsCommand
        {
            get
            {
                // Enabled only while IsApplyable is true; the IsApplyable setter re-evaluates it.
                if (_applyMethodsCommand == null) _applyMethodsCommand = new DelegateCommand(OnApplyMethodsCommandExecuted, () => IsApplyable);
                return (_applyMethodsCommand);
            }
        }

        /// <summary>
        /// When validation fails, the messages have already been shown and IsApplyable stays true,
        /// so the user can correct the methods and apply again.
        /// </summary>
        private void OnApplyMethodsCommandExecuted()
        {
            if (ValidateOverall())
            {
                _customMethodsService.SubmitChanges();
                IsApplyable = false;
            }
        }

        public ICommand CloseMethodsCommand
        {
            get
            {
                if (_closeMethodsCommand == null) _closeMethodsCommand = new DelegateCommand(OnCloseMethodsCommandExecuted);
                return (_closeMethodsCommand);
            }
        }
        /// <summary>
        /// Rolls back what has not been submitted, then closes View, which must be set.
        /// </summary>
        private void OnCloseMethodsCommandExecuted()
        {
            _customMethodsService.RollbackChanges();
            IsApplyable = false;
            View.Close();
        }

        /// <summary>
        /// Works like Apply but also closes the window on success; when validation fails, the
        /// window stays open with the errors shown.
        /// </summary>
        private void OnCommitMethodsCommandExecuted()
        {
            if (ValidateOverall())
            {
                _customMethodsService.SubmitChanges();
                _isCommitted = true;
                IsApplyable = false;
                View.Close();
            }
        }

        public ICommand ActivatedWindowCommand
        {
            get
            {
                if (_activatedWindowCommand == null) _activatedWindowCommand = new DelegateCommand(OnActivatedWindowCommandExecuted);
                return (_activatedWindowCommand);
            }
        }
        /// <summary>
        /// Raises no PropertyChanged; the flag reaches the UI only through the can-execute state of
        /// ApplyMethodsCommand.
        /// </summary>
        public bool IsApplyable
        {
            get { return _isApplyable; }
            set
            {
                _isApplyable = value;
                (ApplyMethodsCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Every activation reloads the list from the service and resets the flag, so the editor
        /// starts out unchanged.
        /// </summary>
        private void OnActivatedWindowCommandExecuted()
        {
            RequestMethods();
            IsApplyable = false;
        }

        public ICommand DeactivatedWindowCommand
        {
            get
            {
                if (_deactivatedWindowCommand == null) _deactivatedWindowCommand = new DelegateCommand(OnDeactivatedWindowCommandExecuted);
                return (_deactivatedWindowCommand);
            }
        }
        /// <summary>
        /// The window is closed, by any means: what was not applied is dropped, so it cannot be
        /// committed later through the shared service.
        /// </summary>
        private void OnDeactivatedWindowCommandExecuted()
        {
            _customMethodsService.RollbackChanges();
        }
        #endregion

        #region property changed handling
        /// <summary>
        /// Runs after the base notification and chains the selection: a new method selects its
        /// first step, a new step loads its bit count, and a BitCount change resizes the selected
        /// pattern.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            if (propertyName == "BitCount")
            {
                var currentPattern = CurrentWipeStep as PatternWipeStep;
                // Resizes only when the counts really differ, so the notification raised when a
                // step is selected changes nothing.
                if (currentPattern != null && BitCount != currentPattern.PatternAsCollection.Count)
                {
                    var prevCount = currentPattern.PatternAsCollection.Count;
                    if (BitCount > currentPattern.PatternAsCollection.Count)
                    {
                        // Growing appends false bits at the end: going from 8 to 12 bits adds
                        // four.
                        for (var i = 0; i < BitCount - prevCount; i++)
                        {
                            currentPattern.AddBitToCollection(false);
                            currentPattern.HaveChanges = true;
                            currentPattern.InvalidateHex();
                        }
                    }
                    else
                    {
                        // Shrinking drops bits from the end: going from 12 to 8 bits removes the
                        // last four.
                        for (var i = 0; i < prevCount - BitCount; i++)
                        {
                            currentPattern.PatternAsCollection.RemoveAt(currentPattern.PatternAsCollection.Count - 1);
                        }
                    }
                }
                return;
            }
            if (propertyName == "CurrentWipeStep")
            {
                // Unsubscribing first leaves exactly one handler when the same step is selected
                // again, so one bit change does not fire it twice.
                if (CurrentWipeStep is PatternWipeStep)
                {
                    ((CurrentWipeStep as PatternWipeStep).PatternAsCollection).CollectionChanged -= PatternAsCollection_CollectionChanged;
                    ((CurrentWipeStep as PatternWipeStep).PatternAsCollection).CollectionChanged += PatternAsCollection_CollectionChanged;
                }
                // The field is set, not BitCount, so selecting a step does not mark the dialog as
                // changed.
                _bitCount = CurrentWipeStep is PatternWipeStep ? (CurrentWipeStep as PatternWipeStep).PatternAsCollection.Count : 0;
                // This notification re-enters the BitCount branch, which finds the counts equal.
                RaisePropertyChanged(() => BitCount);
                return;
            }
            if (propertyName == "CurrentMethod")
            {
                AssignSteps();
                // A method without steps yields a null step, which sets BitCount to 0.
                if (CurrentMethod != null)
                    if (CurrentMethod.WipeSteps != null)
                        CurrentWipeStep = CurrentMethod.WipeSteps.FirstOrDefault();
            }
        }

        /// <summary>
        /// Hooked to the selected pattern's bit collection; any change to that collection marks the
        /// dialog as changed.
        /// </summary>
        private void PatternAsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsApplyable = true;
        }

        private void AssignSteps()
        {
            if ((_prevMethod != null) && (_prevWipeSteps != null))
            {
                _customMethodsService.AssignWipeStep(_prevMethod, _prevWipeSteps);
                _prevMethod = CurrentMethod;
                _prevWipeSteps = CurrentMethod.WipeSteps;
            }
        }
        #endregion
        #region validation
        /// <summary>
        /// Assumes Methods and CurrentMethod are set; on a clash it shows an error naming the other
        /// method and returns false.
        /// </summary>
        public bool ValidateCurrentMethodName()
        {
            // Treats a name as duplicate only when another method has that name. Methods are told
            // apart by reference, since every unsaved method has ID 0.
            var sameNameMethod = Methods.FirstOrDefault(u => u != CurrentMethod && u.Name == CurrentMethod.Name);
            if (sameNameMethod != null)
                MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.OK, Resources.Method_window_title,
                     string.Format(Resources.Please_rename_method, sameNameMethod.Name), null);
            return sameNameMethod == null;
        }

        /// <summary>
        /// Checks every method and keeps going after a failure, so each problem gets its own
        /// message box; returns true only when nothing was found.
        /// </summary>
        public bool ValidateOverall()
        {
            var res = true;
            foreach (var item in Methods)
            {
                if (item.WipeSteps.Count() == 0)
                {
                    res = false;
                    MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.OK, Resources.Method_window_title,
                     string.Format(Resources.Method_should_contain_steps, item.Name), null);
                }
                // Every pattern step must hold at least one byte.
                if (item.WipeSteps.OfType<PatternWipeStep>().Any(u => u.Pattern.Length == 0))
                {
                    res = false;
                    MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.OK, Resources.Method_window_title,
                     string.Format(Resources.Method_shouldnt_contain_empty_pattern_steps, item.Name), null);
                }
                // Both members of a duplicate pair are reported: two methods named "A" give two
                // rename messages.
                if (Methods.Any(u => u.Name == item.Name && u != item))
                {
                    res = false;
                    MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.OK, Resources.Method_window_title,
                     string.Format(Resources.Please_rename_method, item.Name), null);
                }
            }
            return res;
        }
        #endregion
    }
}
