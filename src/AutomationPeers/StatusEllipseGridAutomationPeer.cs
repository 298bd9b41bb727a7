/*
 * Exposes a StatusEllipseGrid to UI Automation as a Custom control whose Value pattern reports the
 * owner's FillBrush as text. The peer answers Value pattern requests itself and passes every other
 * pattern to the base peer. Its name is the owner's runtime type name, and the value is read-only.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Maps.Plugins.Views.Controls;

namespace Maps.Plugins.Views.AutomationPeers
{
    public class StatusEllipseGridAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        public bool IsReadOnly { get; } = true;
        public StatusEllipseGridAutomationPeer(FrameworkElement owner) : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
            {
                return this;
            }

            return base.GetPattern(patternInterface);
        }

        protected override string GetNameCore()
        {
            return Owner.GetType().Name;
        }

        public void SetValue(string value)
        {
            throw new NotSupportedException("This function is not supported for this control.");
        }

        /// <summary>
        /// The cast requires the owner to be a StatusEllipseGrid, so any other owner throws when
        /// Value is read.
        /// </summary>
        public string Value => ((StatusEllipseGrid)Owner).FillBrush.ToString();
    }
}
