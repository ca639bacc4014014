// Stand-in for StructureMap.ObjectFactory (StructureMap 2.x; the package is served only at 4.x, which has no ObjectFactory):
// one static StructureMap 4 Container. The site registers its classes with Initialize at start (web/Global.asax).
using System;

namespace StructureMap
{
    public static class ObjectFactory
    {
        private static Container _container = new Container();

        /// <summary>
        /// Replaces the container with one that the action configures.
        /// </summary>
        public static void Initialize(Action<ConfigurationExpression> action)
        {
            _container = new Container(action);
        }

        public static T GetInstance<T>()
        {
            return _container.GetInstance<T>();
        }
    }
}
