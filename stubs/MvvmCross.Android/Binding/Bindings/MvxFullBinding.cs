// Stand-in for MvvmCross.Binding.Bindings.MvxFullBinding (MvvmCross binding): joins a source path and a target binding.
using System;
using System.Globalization;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    /// <summary>
    /// Moves values between the source path on the data context and the view. Source to target (OneWay,
    /// TwoWay, OneTime): the source value, or the fallback value when the path has none, goes through the
    /// converter to the view, on the main thread. Target to source (TwoWay, OneWayToSource): the view's new
    /// value goes back through the converter into the source property. Failures are logged, not thrown.
    /// </summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription description;
        private readonly MvxSourcePathBinding source;
        private readonly MvxBindingMode mode;
        private IMvxTargetBinding targetBinding;
        private object dataContext;
        private bool isUpdatingTarget;

        /// <summary>Binds the target as described; the registry makes the view end.</summary>
        public MvxFullBinding(object target, MvxBindingDescription description, IMvxTargetBindingFactoryRegistry registry)
        {
            this.description = description;
            source = new MvxSourcePathBinding(description.SourcePath);
            if (registry == null || !registry.TryCreateBinding(target, description.TargetName, out targetBinding))
            {
                MvxBindingLog.Warning($"No target '{description.TargetName}' on {target?.GetType().Name} (source '{description.SourcePath}')");
                return;
            }
            mode = description.Mode == MvxBindingMode.Default ? targetBinding.DefaultMode : description.Mode;
            if (mode == MvxBindingMode.OneWay || mode == MvxBindingMode.TwoWay)
            {
                source.Changed += (sender, e) => UpdateTarget();
            }
            if (mode == MvxBindingMode.TwoWay || mode == MvxBindingMode.OneWayToSource)
            {
                targetBinding.SubscribeToEvents();
                targetBinding.ValueChanged += (sender, e) => UpdateSource(e.Value);
            }
        }

        /// <summary>The view end, or null when the target has no such name.</summary>
        public IMvxTargetBinding TargetBinding => targetBinding;

        /// <inheritdoc />
        public object DataContext
        {
            get
            {
                return dataContext;
            }
            set
            {
                dataContext = value;
                source.Root = value;
                if (targetBinding != null && mode != MvxBindingMode.OneWayToSource)
                {
                    UpdateTarget();
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            source.Dispose();
            targetBinding?.Dispose();
            targetBinding = null;
        }

        private void UpdateTarget()
        {
            var binding = targetBinding;
            if (binding == null)
            {
                return;
            }
            object value;
            try
            {
                value = SourceValueForTarget(binding.TargetValueType);
            }
            catch (Exception e)
            {
                MvxBindingLog.Error(e, $"Reading '{description.SourcePath}' for '{description.TargetName}' failed");
                return;
            }
            if (value == MvxBindingConstant.DoNothing)
            {
                return;
            }
            if (value == MvxBindingConstant.UnsetValue)
            {
                value = null;
            }
            OnMainThread(() =>
            {
                isUpdatingTarget = true;
                try
                {
                    binding.SetValue(value);
                }
                catch (Exception e)
                {
                    MvxBindingLog.Error(e, $"Setting '{description.TargetName}' from '{description.SourcePath}' failed");
                }
                finally
                {
                    isUpdatingTarget = false;
                }
            });
        }

        private object SourceValueForTarget(Type targetType)
        {
            if (!source.TryGetValue(out var value))
            {
                return description.FallbackValue ?? MvxBindingConstant.UnsetValue;
            }
            if (description.Converter != null)
            {
                value = description.Converter.Convert(value, targetType, description.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == MvxBindingConstant.UnsetValue)
                {
                    return description.FallbackValue ?? MvxBindingConstant.UnsetValue;
                }
            }
            return value;
        }

        private void UpdateSource(object value)
        {
            if (isUpdatingTarget)
            {
                return;
            }
            try
            {
                if (description.Converter != null)
                {
                    value = description.Converter.ConvertBack(value, source.ValueType, description.ConverterParameter, CultureInfo.CurrentUICulture);
                    if (value == MvxBindingConstant.UnsetValue || value == MvxBindingConstant.DoNothing)
                    {
                        return;
                    }
                }
                if (!source.TrySetValue(value))
                {
                    MvxBindingLog.Warning($"'{description.SourcePath}' cannot take the value of '{description.TargetName}'");
                }
            }
            catch (Exception e)
            {
                MvxBindingLog.Error(e, $"Setting '{description.SourcePath}' from '{description.TargetName}' failed");
            }
        }

        private static void OnMainThread(Action action)
        {
            IMvxMainThreadAsyncDispatcher dispatcher = null;
            if (Mvx.IoCProvider?.TryResolve(out dispatcher) != true || dispatcher.IsOnMainThread)
            {
                action();
                return;
            }
            dispatcher.ExecuteOnMainThreadAsync(action);
        }
    }
}
