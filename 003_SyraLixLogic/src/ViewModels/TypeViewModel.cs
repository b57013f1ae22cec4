using System;

namespace SyraLix.Logic.ViewModels
{
    /// <summary>
    /// Id and Display pair for pickers; ToString returns Display so lists show it, giving null when
    /// Display is unset.
    /// </summary>
    public class TypeViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private Object value;
        public string Id
        {
            get; set;
        }

        public string Display
        {
            get; set;
        }

        /// <summary>
        /// Value can be of any type; callers cast it back themselves.
        /// </summary>
        public Object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                //Si net no sabe cual valor es, entonces debe colocar de la clase mas general posible
                Set(ref this.value, value);
            }
        }
        public override string ToString()
        {
            return this.Display;
        }

    }
}
