/*
 * Resolves the signed-in user and a short initials code for that user. LoadAsync must run first to
 * fill the user cache. CurrentUser is then resolved lazily by matching settings.UserId, and
 * UserCode is built lazily from the user's names. ResetCurrentUser clears both values so that the
 * next read recomputes them.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class CurrentUserService : ICurrentUserService
    {
        private readonly IMainSettings settings;
        private readonly ITemplateService<User> userService;
        private User currentUser;

        private string userCode;
        private List<User> users = new List<User>();

        public CurrentUserService(IMainSettings settingsservice, ITemplateService<User> userservice)
        {
            settings = settingsservice;
            userService = userservice;
        }

        public User CurrentUser
        {
            get
            {
                // If no cached user matches the stored id, currentUser stays null, and the lookup
                // is retried on every read.
                if (currentUser == null)
                    UpdateCurrentUser();

                return currentUser;
            }
            private set
            {
                currentUser = value;
            }
        }

        public string UserCode
        {
            get
            {
                // An empty code is recomputed on every read, for example while no user is resolved
                // or both names are blank.
                if (string.IsNullOrEmpty(userCode))
                    UpdateUserCode();

                return userCode;
            }
            private set
            {
                userCode = value;
            }
        }

        public async Task LoadAsync()
        {
            // Replaces the whole cache. Before this call the list is empty, so no user can be
            // resolved.
            users = await userService.GetItemsAsync();
        }

        public void ResetCurrentUser()
        {
            // Clears the backing values, so the next reads look the user up again and rebuild the
            // code, for example after settings.UserId changes.
            UserCode = null;
            CurrentUser = null;
        }

        private void UpdateCurrentUser()
        {
            if (users != null)
            {
                // Returns the first user whose Id equals the id stored in settings.
                User user = users.FirstOrDefault(x => x.Id == settings.UserId);

                if (user != null)
                    CurrentUser = user;
            }
        }

        private void UpdateUserCode()
        {
            string tmp = string.Empty;

            if (users != null && CurrentUser != null)
            {
                // A user with both names blank gets an empty code.
                var emptyUser = string.IsNullOrEmpty(CurrentUser.FirstName) && string.IsNullOrEmpty(CurrentUser.LastName);
                if (CurrentUser != null && !emptyUser)
                {
                    if (string.IsNullOrEmpty(CurrentUser.FirstName))
                    {
                        // With only one name filled in, the code is that name's first letter,
                        // upper-cased by the current culture, followed by a dot. For example, a
                        // last name "xy" gives "X.".
                        tmp = string.Format(CultureInfo.CurrentCulture, "{0}.", CurrentUser.LastName.Substring(0, 1).ToUpper());
                    }
                    else if (string.IsNullOrEmpty(CurrentUser.LastName))
                    {
                        tmp = string.Format(CultureInfo.CurrentCulture, "{0}.", CurrentUser.FirstName.Substring(0, 1).ToUpper());
                    }

                    // both fields were filled
                    else
                    {
                        var fName = string.Empty;
                        var lName = string.Empty;

                        // Each name is split on hyphens and spaces, and the first letter of every
                        // piece is kept. For example, a first name "ab-cd" and a last name "ef gh"
                        // give "AC. EG.".
                        var fNameArray = CurrentUser.FirstName.Split(new string[] { "-", " " }, System.StringSplitOptions.RemoveEmptyEntries);
                        var lNameArray = CurrentUser.LastName.Split(new string[] { "-", " " }, System.StringSplitOptions.RemoveEmptyEntries);

                        foreach (var item in fNameArray)
                            fName += item.Substring(0, 1).ToUpper();

                        foreach (var item in lNameArray)
                            lName += item.Substring(0, 1).ToUpper();

                        tmp = string.Format(CultureInfo.CurrentCulture, "{0}. {1}.", fName, lName);
                    }
                }
            }

            // Assigns only when the code has changed.
            if (tmp != userCode)
                UserCode = tmp;
        }
    }
}
