/*
 * A scope-managed user record with names, contact details, a role, an optional dose limit and a
 * PinSaltHash string. FullName is computed from the first and last names, and the setters for
 * those names also raise a change for FullName. NO_ACCESS_ROLE_ID gives a fixed role id that
 * RoleId can be compared against.
 */
using Sylenix.CS.Models;

using BraviTra.Core.ViewModels.Server.Abstract;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.ViewModels.Server
{
    public class User : ScopeManagedEntity
    {
        public User()
        {
        }



        public static readonly Guid NO_ACCESS_ROLE_ID = new Guid("F8480B0B-CA29-4C2F-9FD1-A5F7BADB38DA");
        

        private string firstName;
        public string FirstName
        {
            get => firstName;
            set
            {
                SetProperty(ref firstName, value);
                // FullName has no backing field, so bound views only refresh it because of this
                // explicit notification; LastName does the same.
                SendPropertyChanged(nameof(FullName));
            }
        }

        private string lastName;
        public string LastName
        {
            get => lastName;
            set
            {
                SetProperty(ref lastName, value);
                SendPropertyChanged(nameof(FullName));
            }
        }

        private Gender? gender;
        public Gender? Gender
        {
            get => gender;
            set => SetProperty(ref gender, value);
        }

        public string FullName
        {
            get
            {
                var parts = new List<string> { FirstName, LastName };
                // Null or blank parts are dropped, so a first name alone comes out with no
                // trailing space, and two blank names give an empty string.
                return string.Join(" ", parts.Where(m => !string.IsNullOrWhiteSpace(m)));
            }
        }

        private DateTime? dob;
        public DateTime? DoB
        {
            get => dob;
            set => SetProperty(ref dob, value);
        }

        private string emailAddress;
        public string EmailAddress
        {
            get => emailAddress;
            set => SetProperty(ref emailAddress, value);
        }

        private string cellPhoneNumber;
        public string CellPhoneNumber
        {
            get => cellPhoneNumber;
            set => SetProperty(ref cellPhoneNumber, value);
        }

        private string userNumber;
        public string UserNumber
        {
            get => userNumber;
            set => SetProperty(ref userNumber, value);
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        private Guid? doseLimitId;
        public Guid? DoseLimitId
        {
            get => doseLimitId;
            set => SetProperty(ref doseLimitId, value);
        }

        private Guid roleId;
        public Guid RoleId
        {
            get => roleId;
            set => SetProperty(ref roleId, value);
        }

        private string pinSaltHash;
        public string PinSaltHash
        {
            get => pinSaltHash;
            set => SetProperty(ref pinSaltHash, value);
        }
        


        /// <summary>
        /// Uses FullName, which is empty when both names are blank.
        /// </summary>
        public override string ToString()
            => FullName;
    }
}
