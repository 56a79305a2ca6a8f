/*
 * Wraps one script command function so a view can show its name and parameters and run it. Running
 * evaluates the target delegate at that moment and passes the result to the function. Any non-null
 * result is published on the event aggregator for another part of the UI to show.
 */
using System;
using System.Collections.Generic;
using Aim.Scripting;
using BizRules.Client.Wpf.Messages;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels
{
	public class CommandViewModel : Screen
	{
		private IEventAggregator m_Events;
        private PyFunction m_Function;
        private Func<Object> m_Target;
        private IEnumerable<PyParameter> m_Parameters;
        
        public CommandViewModel(PyFunction pyf, Func<Object> target, IEventAggregator events)
		{
            Events = events;
            
            Function = pyf;
            // The parameter list is taken once, when the model is built.
            Parameters = pyf.ParameterList;
			Target = target;
		}
        
        private IEventAggregator Events
		{
            get { return m_Events; }
            set { m_Events = value; }
		}
        
        private PyFunction Function
		{
            get { return m_Function; }
            set { m_Function = value; }
		}
        
        private Func<Object> Target
		{
            get { return m_Target; }
            set { m_Target = value; }
		}

        public string CommandName
		{
            get { return Function.CommandName; }
		}
        
        
        public IEnumerable<PyParameter> Parameters
		{
            get { return m_Parameters; }
            private set { m_Parameters = value; }
		}
        
        public void Run()
		{
            // Target is invoked now rather than at construction, so the command acts on the object
            // the delegate returns at the time it is run.
            Object result = Function.Run(Target());
			// A null result publishes nothing. The message carries the function so the receiver
			// can label the result.
			if (null != result)
				Events.PublishOnUIThread(new CommandResultMessage {
											Function = Function,
											Result = result,
										});
		}
	}
}
