/*
 * Fills a GridConfig's parameter values from a form and then raises ParametersResolved, either at
 * once or after the user closes a GridParameterForm. Callers subscribe to the event before calling
 * ResolveParameters, and read Config and Form from the sender in their handler.
 */
using JalteTix.View;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Data.Common;

namespace JalteTix.Logic.GridHandler
{
    internal class ParameterResolver
    {
        public delegate void ParametersResolvedEvent(object sender);
        public event ParametersResolvedEvent ParametersResolved;

        public GridConfig Config
        {
            get;
            protected set;
        }


        public Form Form
        {
            get;
            protected set;
        }

        public ParameterResolver(GridConfig config, Form form)
        {
            this.Config = config;
            this.Form = form;
        }

        public void ResolveParameters(bool showParameterForm, bool useDesignValues)
        {

            // Every value is set to null first, and with useDesignValues true nothing more is
            // filled here. Designer syntax reads values through DesignerParameter, and
            // EasyFunction syntax goes through ParamUtils with row -1; a failing easy-function
            // parameter is logged and left null.
            foreach (GridConfig.GridParameter parameter in this.Config.Parameters)
            {
                parameter.Value = null; 
                if (!useDesignValues)
                {
                    if (this.Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                    {
                        DesignerParameter designerParameter = DesignerParameter.GetParameter(parameter.Parameter);
                        if (designerParameter != null)
                        {
                            parameter.Value = designerParameter.ReadValue(this.Form);
                        }
                    }
                    else if (this.Config.ParamSyntax == GridConfig.ParamSyntaxType.EasyFunction)
                    {
                        try
                        {

                            ParamUtils.ResolveEasyFunctionParameterValue(this.Form, -1, (GridConfig.EasyFunctionGridParameter)parameter);
                        }
                        catch(Exception e) 
                        {
                            JalteTix.ModuleUtils.Log(e);
                        }
                    }
                }
            }
            // The parameter form appears only when values are still unresolved and the caller
            // allows it. Otherwise the event fires synchronously even if resolution failed, so
            // handlers must check Config.ParametersResolved.
            if (!this.Config.ParametersResolved && showParameterForm)
            {
                GridParameterForm frm = new GridParameterForm(Config, Form);
                frm.FormClosed += ParamForm_FormClosed;
                frm.Show();
            }
            else
            {
                if (ParametersResolved != null)
                {
                    ParametersResolved(this);
                }
            }

        }

        /// <summary>
        /// Raised whenever the parameter form closes, whatever values it left, so handlers check
        /// Config.ParametersResolved again.
        /// </summary>
        private void ParamForm_FormClosed()
        {
            if (ParametersResolved != null)
            {
                ParametersResolved(this);
            }
        }

    }
}
