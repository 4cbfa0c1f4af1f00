/*
 * Keeps one process-wide instance, created on first use under a double-checked lock. It records
 * the active workspace and requests workspaces by publishing one ViewRequestedEvent per name, in
 * order.
 */
using System;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;

namespace ShredderUIWpf.Common.Services
{
	public class ViewManagerService
	{
		static ViewManagerService _service;
		static readonly Object _syncRoot = new Object();

		public static ViewManagerService Instance
		{
			get
			{
				if (_service == null)
					lock (_syncRoot)
						if (_service == null)
							_service = new ViewManagerService();

				return _service;
			}
		}

		public string ActiveWorkspace { get; private set; }

		public void ShowWorkspace(string workspaceName, IEventAggregator eventAggregator)
		{
            ShowWorkspace(new [] {workspaceName}, eventAggregator);
		}

        public void ShowWorkspace(string[] workspaces, IEventAggregator eventAggregator)
        {
            // The first name becomes ActiveWorkspace, so the array must not be empty; an empty
            // array throws before anything is published.
            ActiveWorkspace = workspaces[0];

            var ev = eventAggregator.GetEvent<ViewRequestedEvent>();
            foreach (string workspace in workspaces)
            {
                ev.Publish(workspace);
            }
        }
	}
}
