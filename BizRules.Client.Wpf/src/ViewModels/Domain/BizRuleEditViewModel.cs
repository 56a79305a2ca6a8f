/*
 * Edits a business rule, with a child model for its command records. It also exposes what a script
 * editor needs: Python syntax highlighting and the methods the script host offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aim.Scripting;
using BizRules.Client.Wpf.Res;
using BizRules.DataModels;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit.Highlighting;

namespace BizRules.Client.Wpf.ViewModels.Domain
{
	public class BizRuleEditViewModel : EditViewModel<BizRuleDataModel>
	{
		private BizRuleCmdsViewModel m_CommandsVm;


		public BizRuleEditViewModel(BizRuleDataModel dataModel, IEventAggregator events)
			: base(dataModel, events)
		{
			CommandsVm = new BizRuleCmdsViewModel(dataModel, events);
			// Ties the child's activation, deactivation and closing to this screen.
			CommandsVm.ConductWith(this);
		}
        
		public BizRuleCmdsViewModel CommandsVm
		{
            get { return m_CommandsVm; }
			private set { m_CommandsVm = value; }
		}

        public void UpdateFunctions()
		{
            CommandsVm.UpdateFunctions();
        }
        
        public IHighlightingDefinition PythonSyntax
        {
            // The definition is loaded from the embedded resource again on each read.
            get { return ResourceLoader.LoadHighlightingDefinition("Python.xshd"); }
        }
        
        public IEnumerable<MethodDescription> Methods
		{
            get { return ScriptMethodAttribute.GetMethodSignatures(ScriptFactory.Current.HostVariableName, typeof(AppRuleHost)); }
        }
                
        /// <summary>
        /// Underscores are doubled so a WPF menu header shows them literally instead of treating
        /// one as an access-key marker, e.g. "get_value" becomes "get__value".
        /// </summary>
        public IEnumerable<MethodDescription> MenuMethods
		{
            get
			{
				return from m in Methods
					   select new MethodDescription(m.Signature.Replace("_", "__"), m.Description);
            }
        }
	}
}
