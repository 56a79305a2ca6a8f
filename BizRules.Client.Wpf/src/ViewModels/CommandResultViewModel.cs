/*
 * Holds the value returned by a script command, together with the command and module names used to
 * label it. It sorts the value into a simple or a complex form for display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using Aim.Scripting;
using Caliburn.Micro;

namespace BizRules.Client.Wpf.ViewModels
{
	public class CommandResultViewModel : Screen
	{
		private object m_Result;
        private string m_ModuleName;
        private string m_CommandName;
        
		public CommandResultViewModel(PyFunction pyf, object result)
		{
			DisplayName = "Command Results";

            // Both names stay null when no function is given, and the module name also stays null
            // when the function has no definition.
            if (null != pyf)
            {
                CommandName = pyf.CommandName;
                if (null != pyf.Definition)
                    ModuleName = pyf.Definition.GetModuleName();
            }

			Result = result;
		}

		public object Result
		{
            get { return m_Result; }
            set {
            	// The two derived properties are computed from Result, so they are announced with
            	// it, or bindings to them would keep showing the old value.
            	m_Result = value;
            	NotifyOfPropertyChange(() => Result);
            	NotifyOfPropertyChange(() => ResultAsSimple);
            	NotifyOfPropertyChange(() => ResultAsComplex);
			}
		}

		public string ModuleName
		{
            get { return m_ModuleName; }
            private set { m_ModuleName = value; }
		}
        
		public string CommandName
		{
            get { return m_CommandName; }
            private set { m_CommandName = value; }
		}

		public object ResultAsSimple
		{
			get
			{
				// This is the complement of ResultAsComplex: for a non-null result, exactly one of
				// the two is non-null.
				if (null == ResultAsComplex)
	            	return Result;
	            else
	            	return null;
            }
		}
        
        public object ResultAsComplex
		{
			get
			{
	            // A string counts as simple, because IEnumerable<char> is not an
	            // IEnumerable<Object>. The same goes for a List<int>, since covariance does not
	            // apply to value types.
	            if (Result is DataTable || Result is IEnumerable<Object>)
	            	return Result;
	            else
	            	return null;
			}
		}
        
        public void SaveResults()
		{
        	MessageBox.Show("Here is where you would save the " + ResultAsComplex.GetType().Name, "Not Implemented");
		}
							
	}
}
