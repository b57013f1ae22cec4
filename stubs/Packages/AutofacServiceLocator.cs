// Stand-in for the Autofac.Extras.CommonServiceLocator package: a CommonServiceLocator over an Autofac container.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using CommonServiceLocator;

namespace Autofac.Extras.CommonServiceLocator
{
    public class AutofacServiceLocator : ServiceLocatorImplBase
    {
        private readonly IComponentContext container;

        public AutofacServiceLocator(IComponentContext container)
        {
            // A null container is kept without a check, unlike the Autofac package, which throws
            // ArgumentNullException.
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? container.Resolve(serviceType) : container.ResolveNamed(key, serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            var enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)container.Resolve(enumerableType)).ToList();
        }
    }
}
