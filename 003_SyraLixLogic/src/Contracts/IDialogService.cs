/*
 * Shows dialogs to the user. It covers error messages built from text or an exception, and
 * informational messages with an optional button and after-close callback. It also offers a
 * two-button confirmation, whose bool result UserViewModel treats as the user's answer, and a pick
 * list that returns the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    public interface IDialogService
    {
        Task ShowError(string message, string title, string buttonText, Action afterHideCallback);
      
        Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback);
        
        Task ShowMessage(string message, string title);
     
        Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback);
     
        Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback);
        
        Task<string> ShowList(string title, List<string> names);
    }
}
