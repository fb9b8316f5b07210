namespace Mivolin.Integ.Domain.Utilities
{
    using System.Diagnostics.CodeAnalysis;
    using Castle.MicroKernel;
    using Castle.Windsor;

    /// <summary>
    /// public class IoC
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class IoC
    {        
        /// <summary>
        /// Stays null until Initialise runs, so any Resolve or GetFacility call before that throws
        /// NullReferenceException.
        /// </summary>
        private static IWindsorContainer _container;

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public static IWindsorContainer Container
        {
            get
            {
                return _container;
            }
        }
        
        /// <summary>
        /// Resolves a component of the specified type.
        /// </summary>
        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Resolves the specified component.
        /// </summary>
        /// <param name="args">The args.</param>
        public static T Resolve<T>(Arguments args)
        {
            return Container.Resolve<T>(args);
        }

        /// <summary>
        /// Resolves the presenter.
        /// </summary>
        /// <param name="view">The view.</param>
        public static T ResolvePresenter<T>(object view)
        {
            Arguments arguments = new Arguments();
            // The key must match the presenter's constructor parameter name, because Windsor
            // matches these arguments by name.
            arguments.Add("view", view);
            return Resolve<T>(arguments);
        }

        /// <summary>
        /// Initialises the IoC with the specified container.
        /// </summary>
        /// <param name="container">The container.</param>
        public static void Initialise(IWindsorContainer container)
        {
            // Replaces any earlier container without disposing it; later lookups all use the new
            // one.
            _container = container;
        }

        /// <summary>
        /// Gets the component registered under the specified key.
        /// </summary>
        public static T GetFacility<T>(string facilityName)
        {
            // Windsor throws when no component has this key, or when the keyed component is not
            // a T.
            return Container.Resolve<T>(facilityName);
        }
    }
}
