/*
 * Runs queued asynchronous functions one at a time on a single background loop, in the order
 * AddTask received them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace IDGenerator
{
    public class SerializeTaskScheduler
    {
        private Queue<Func<Task<bool>>> Tasks = new Queue<Func<Task<bool>>>();
        bool Runs = true;
        public void RunAsync()
        {
             Task.Run(()=> 
             {
                 while (Runs)
                 {
                     if (Tasks.Count > 0)
                     {
                         try
                         {
                             Func<Task<bool>> function;
                             lock (Tasks)
                                 function = Tasks.Dequeue();
                             // Waiting here keeps the next function from starting until this one
                             // ends; a thrown or faulted function is caught, so later ones still
                             // run.
                             Task.Run(function).Wait();
                         }
                         catch(Exception e)
                         {

                         }
                     }
                     else
                         Thread.Sleep(100);
                 }
             });
        }

        public void Stop()
        {
            // The loop checks this flag between functions and polls every 100 ms when idle, so it
            // exits after the function it is running.
            Runs = false;
        }

        public void AddTask(Func<Task<bool>> function)
        {
            lock (Tasks)
                Tasks.Enqueue(function);
        }
    }
}
