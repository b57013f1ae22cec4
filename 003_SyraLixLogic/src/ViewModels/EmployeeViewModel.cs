/*
 * Plain data holder for the employee linked to an order through DeliveryViewModel.Employee. It has
 * no change notification, so views bound to it won't see later edits to its properties.
 */
using System;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Logic.ViewModels
{
    public class EmployeeViewModel
    {
        #region Properties

        public string Id { get; set; }

        public string Name { get; set; }

        public DateTime BirthDate { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string PhoneNumber { get; set; }

        public UserRole Role { get; set; }

        public string Picture { get; set; }

        #endregion

        #region Constructors
        public EmployeeViewModel()
        {
        }
        #endregion
    }
}
