namespace BizRules.Client.Wpf
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Principal;
    using System.Windows;
    using Aim.Scripting;
    using BizRules.Client.Wpf.ViewModels;
    using Caliburn.Micro;

    /// <summary>
    /// Starts the program: joins the repositories and the rule engine, then shows the shell.
    /// </summary>
    public class AppBootstrapper : BootstrapperBase
    {
        private SimpleContainer m_Container;

        public AppBootstrapper()
        {
            Initialize();
        }

        protected override void Configure()
        {
            m_Container = new SimpleContainer();
            m_Container.Singleton<IWindowManager, WindowManager>();
            m_Container.Singleton<IEventAggregator, EventAggregator>();
            m_Container.PerRequest<ShellViewModel>();
        }

        protected override object GetInstance(Type service, string key)
        {
            return m_Container.GetInstance(service, key);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return m_Container.GetAllInstances(service);
        }

        protected override void BuildUp(object instance)
        {
            m_Container.BuildUp(instance);
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            // The status bar shows the Windows user.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            // Records persist in the Data folder, which the file repositories expect to exist.
            Directory.CreateDirectory("Data");
            ChildCollectionFactory.Current = new ObservableChildCollectionFactory();
            RepositoryProvider.Current = new BinaryFileRepositoryProvider();
            ScriptFactory.Current.Initialize(() => new AppScriptProvider());

            DisplayRootViewFor<ShellViewModel>();
        }
    }
}
