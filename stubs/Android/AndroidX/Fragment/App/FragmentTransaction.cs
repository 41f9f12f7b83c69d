// Stand-in for AndroidX.Fragment.App.FragmentTransaction: a set of fragment operations run together, and undone
// together when popped from the back stack.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Operations on the fragments of a manager.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        private static int nextId;

        private readonly FragmentManager manager;
        private readonly List<Operation> operations = new List<Operation>();
        private bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        private enum Command
        {
            Add,
            Replace,
            Remove,
            Hide,
            Show,
            Detach,
            Attach
        }

        /// <summary>
        /// Id of the back stack entry.
        /// </summary>
        public int Id { get; private set; } = -1;

        /// <summary>
        /// Name given to AddToBackStack.
        /// </summary>
        public string Name { get; private set; }

        internal bool AddedToBackStack { get; private set; }

        /// <summary>
        /// Adds a fragment to the container.
        /// </summary>
        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return Add(containerViewId, fragment, null);
        }

        /// <summary>
        /// Adds a fragment to the container, with a tag.
        /// </summary>
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(new Operation(Command.Add, fragment, containerViewId, tag));
            return this;
        }

        /// <summary>
        /// Adds a fragment without view, with a tag.
        /// </summary>
        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            return Add(0, fragment, tag);
        }

        /// <summary>
        /// Replaces the fragments of the container by the fragment.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return Replace(containerViewId, fragment, null);
        }

        /// <summary>
        /// Replaces the fragments of the container by the fragment, with a tag.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(new Operation(Command.Replace, fragment, containerViewId, tag));
            return this;
        }

        /// <summary>
        /// Removes a fragment.
        /// </summary>
        public FragmentTransaction Remove(Fragment fragment)
        {
            operations.Add(new Operation(Command.Remove, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Hides a fragment.
        /// </summary>
        public FragmentTransaction Hide(Fragment fragment)
        {
            operations.Add(new Operation(Command.Hide, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Shows a hidden fragment.
        /// </summary>
        public FragmentTransaction Show(Fragment fragment)
        {
            operations.Add(new Operation(Command.Show, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Takes a fragment's view away, keeping the fragment.
        /// </summary>
        public FragmentTransaction Detach(Fragment fragment)
        {
            operations.Add(new Operation(Command.Detach, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Gives a detached fragment its view again.
        /// </summary>
        public FragmentTransaction Attach(Fragment fragment)
        {
            operations.Add(new Operation(Command.Attach, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Keeps the transaction on the back stack, so the back key undoes it.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// Sets the animations (none are played here).
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit)
        {
            return this;
        }

        /// <summary>
        /// Sets the animations, also for popping (none are played here).
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            return this;
        }

        /// <summary>
        /// Lets the operations be reordered (they run in order here).
        /// </summary>
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed)
        {
            return this;
        }

        /// <summary>
        /// Runs the transaction soon on the UI thread; gives its back stack id (or -1).
        /// </summary>
        public int Commit()
        {
            MarkCommitted();
            manager.Enqueue(this);
            return Id;
        }

        /// <summary>
        /// Commit, even after the activity saved its state.
        /// </summary>
        public int CommitAllowingStateLoss()
        {
            return Commit();
        }

        /// <summary>
        /// Runs the transaction now (it may not go on the back stack).
        /// </summary>
        public void CommitNow()
        {
            if (AddedToBackStack)
                throw new InvalidOperationException("This transaction is already being added to the back stack");
            MarkCommitted();
            manager.Run(this);
        }

        /// <summary>
        /// CommitNow, even after the activity saved its state.
        /// </summary>
        public void CommitNowAllowingStateLoss()
        {
            CommitNow();
        }

        internal void Forward()
        {
            foreach (Operation operation in operations)
            {
                switch (operation.Command)
                {
                    case Command.Add:
                        manager.AddFragment(operation.Fragment, operation.ContainerId, operation.Tag);
                        break;
                    case Command.Replace:
                        operation.Replaced = manager.InContainer(operation.ContainerId).Where(f => f != operation.Fragment).ToList();
                        foreach (Fragment old in operation.Replaced)
                            manager.RemoveFragment(old, AddedToBackStack);
                        manager.AddFragment(operation.Fragment, operation.ContainerId, operation.Tag);
                        break;
                    case Command.Remove:
                        manager.RemoveFragment(operation.Fragment, AddedToBackStack);
                        break;
                    case Command.Hide:
                        manager.SetHidden(operation.Fragment, true);
                        break;
                    case Command.Show:
                        manager.SetHidden(operation.Fragment, false);
                        break;
                    case Command.Detach:
                        manager.DetachFragment(operation.Fragment);
                        break;
                    case Command.Attach:
                        manager.AddFragment(operation.Fragment, 0, null);
                        break;
                }
            }
        }

        internal void Reverse()
        {
            foreach (Operation operation in Enumerable.Reverse(operations))
            {
                switch (operation.Command)
                {
                    case Command.Add:
                        manager.RemoveFragment(operation.Fragment, false);
                        break;
                    case Command.Attach:
                        manager.DetachFragment(operation.Fragment);
                        break;
                    case Command.Replace:
                        manager.RemoveFragment(operation.Fragment, false);
                        foreach (Fragment old in operation.Replaced)
                            manager.AddFragment(old, old.Id, old.Tag);
                        break;
                    case Command.Remove:
                    case Command.Detach:
                        manager.AddFragment(operation.Fragment, operation.Fragment.Id, operation.Fragment.Tag);
                        break;
                    case Command.Hide:
                        manager.SetHidden(operation.Fragment, false);
                        break;
                    case Command.Show:
                        manager.SetHidden(operation.Fragment, true);
                        break;
                }
            }
        }

        private void MarkCommitted()
        {
            if (committed)
                throw new InvalidOperationException("commit already called");
            committed = true;
            if (AddedToBackStack)
                Id = nextId++;
        }

        private sealed class Operation
        {
            public Operation(Command command, Fragment fragment, int containerId, string tag)
            {
                Command = command;
                Fragment = fragment;
                ContainerId = containerId;
                Tag = tag;
            }

            public Command Command { get; }

            public Fragment Fragment { get; }

            public int ContainerId { get; }

            public string Tag { get; }

            public List<Fragment> Replaced { get; set; } = new List<Fragment>();
        }
    }
}
