using System;
using System.Collections;

using Inspector.Common;



namespace Inspector.DataBind
{


  public class DataBindChannel : IDataBind, IDisposable
  {


    readonly IDataContext _dataContext;


    readonly Task _task;


    bool _disposed;



    public DataBindChannel(object obj)
    {
      _dataContext = new DataContext(obj);
      _task        = new Task(UpdateContext(), true);
    }


    ~DataBindChannel()
    {
      Dispose(false);
    }


    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }


    void Dispose(bool disposing)
    {
      // Repeated disposals return here, so Stop runs at most once.
      if (_disposed) return;

      _task.Stop();
      _disposed = true;
    }


    IEnumerator UpdateContext()
    {
      // The first step returns before updating, so the context updates start on the routine's
      // second step and repeat on every step after it.
      while (true)
      {
        yield return null;
        _dataContext.Update();
      }
    }

  }

}
