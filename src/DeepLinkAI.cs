/*
 * Holds deep-link nodes in a first-in, first-out queue and replays them one at a time. Each one is
 * sent to the controller as a List_Node_Selected notification, so the controller handles it as if
 * a user had picked it.
 */
using System.Collections.Generic;
using ValroLin.MVC.Controller;

public class DeepLinkAI
{
    public DeepLinkAI(IController c)
    {
        controller = c;
        viewModelsToLoad = new Queue<ViewModel>();
    }

    public void AddToQueue(params ViewModel[] vms)
    {
        foreach (var vm in vms)
        {
            viewModelsToLoad.Enqueue(vm);
        }
    }

    public bool HasViewModelsToLoad()
    {
        return viewModelsToLoad.Count > 0;
    }

    public void LoadNextNotification()
    {
        if (viewModelsToLoad.Count > 0)
        {
            ViewModel vm = viewModelsToLoad.Dequeue();
            controller.Notify(MessageType.List_Node_Selected, vm);
        }
    }

    private Queue<ViewModel> viewModelsToLoad;
    private IController controller;
}
