/*
 * Holds references that keep the Xamarin.Android linker from stripping framework members that
 * MvvmCross bindings look up by name at runtime: widget events, property getters and setters, and
 * a few constructors. Preserve(AllMembers = true) keeps every method in this class. Each method
 * body touches the members it protects, for example by subscribing to an event or by reading and
 * then assigning a property. What counts is that the compiled code references those members; the
 * handler bodies themselves do no useful work.
 */
using Android.Widget;
using Java.Lang;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO.Compression;
using System.Collections.Specialized;
using System.Runtime;
using System.Windows.Input;
using Xamarin.Android.Net;
using Android.Runtime;
using Android.App;
using MvvmCross.IoC;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Android.Graphics;
using Android.Views;
using Android.Text;
using Android.Graphics.Drawables;

namespace CyveRo.Mobile.Droid
{
    [Preserve(AllMembers = true)]
    public class LinkerPleaseInclude
    {
        /// <summary>
        /// Creating an instance keeps the ReferenceConverter(Type) constructor. Overwriting the
        /// parameter changes nothing for callers, because only the reference in compiled code
        /// matters.
        /// </summary>
        public static void Include(ReferenceConverter converter)
        {
            converter = new ReferenceConverter(typeof(ReferenceConverter));
            converter.GetType();
        }

        public void Include(Button button)
        {
            // Subscribing keeps the Click and LongClick event accessors. Reading Text and
            // assigning it back keeps both the getter and the setter of the property.
            button.Click += (s, e) => { button.Text = button.Text + ""; };
            button.LongClick += (s, e) => { button.Text = button.Text + ""; };
        }

        public void Include(CheckBox checkBox)
        {
            // Keeps the CheckedChange event and both accessors of Checked, which bindings on the
            // checked state use.
            checkBox.CheckedChange += (sender, args) => { checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(Android.Widget.Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => { @switch.Checked = !@switch.Checked; };
        }

        public void Include(View view)
        {
            view.Click += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
            view.LongClick += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
        }

        public void Include(TextView text)
        {
            text.AfterTextChanged += (sender, args) => { text.Text = text.Text + ""; };
            // Hint is read and assigned outside any handler, so its accessors are kept along with
            // Text and the AfterTextChanged event.
            text.Hint = text.Hint + "";
            text.Click += (s, e) => { text.Text = text.Text + ""; };
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => { text.Text = text.Text + ""; };
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            // The +1 only makes the code reference both Progress accessors.
            sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
        }

        public void Include(Android.App.Activity act)
        {
            act.Title = act.Title + "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
                                             {
                                                 // Reading each NotifyCollectionChangedEventArgs
                                                 // property into a format string keeps their getters.
                                                 var test = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex);
                                             };
        }

        public void Include(ICommand command)
        {
            // References CanExecuteChanged, CanExecute and Execute, so command bindings can still
            // find them.
            command.CanExecuteChanged += (s, e) => 
            { 
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Keeps the parameterless MvxPropertyInjector constructor.
            injector = new MvxPropertyInjector();
        }
            
        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => 
            {
                var test = e.PropertyName;
            };
        }

        public void Include(ThaiBuddhistCalendar calendar)
        {
            // Keeps the parameterless ThaiBuddhistCalendar constructor.
            calendar = new ThaiBuddhistCalendar();
        }

        public void Include(RadioGroup radioGroup)
        {
            radioGroup.CheckedChange += (sender, args) => {
                radioGroup.Check(args.CheckedId);
            };
        }

        public void Include(RadioButton radioButton)
        {
            radioButton.CheckedChange += (sender, args) => {
                radioButton.Checked = args.IsChecked;
            };
        }

        public void Include(RatingBar ratingBar)
        {
            ratingBar.RatingBarChange += (sender, args) => {
                ratingBar.Rating = (((float)0) + ratingBar.Rating);
            };
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            // Disposing both the passed context and a new one keeps the parameterless constructor
            // and Dispose.
            context.Dispose();
            new MvxTaskBasedBindingContext().Dispose();
        }

        public void Include(MvxNavigationService service, IMvxViewModelLoader loader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            // Keeps the three-argument MvxNavigationService constructor, which IoC construction
            // calls by reflection.
            service = new MvxNavigationService(loader, viewDispatcher, iocProvider);
        }

        public void Include(ConsoleColor color)
        {
            // Each call and assignment keeps one Console member: Write, WriteLine, and the getter
            // and setter of ForegroundColor.
            Console.Write("");
            Console.WriteLine();
            color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.ForegroundColor = ConsoleColor.White;
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.ForegroundColor = ConsoleColor.DarkGray;
        }
    }
}
