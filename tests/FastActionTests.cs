/*
 * Checks that FastAction keeps each callback once, runs them in the order they were first added,
 * and can add them again after removal, with and without arguments. Each test starts with an empty
 * calls string, because xUnit builds a new instance for every test.
 */
using System;
using TMPro;
using Xunit;

public class FastActionTests
{
    string calls = string.Empty;

    void A()
    {
        calls += "a";
    }

    void B()
    {
        calls += "b";
    }

    [Fact]
    public void CallsEachCallbackOnceInTheOrderAdded()
    {
        FastAction action = new FastAction();
        action.Add(B);
        action.Add(A);
        action.Add(B);

        action.Call();

        // B was added twice but runs once, so the result is "ba" and not "bab".
        Assert.Equal("ba", calls);
    }

    [Fact]
    public void RemovedCallbacksStopAndReturnAtTheEnd()
    {
        FastAction action = new FastAction();
        action.Add(A);
        action.Add(B);
        action.Remove(A);
        // Removing A a second time, when it is already gone, changes nothing.
        action.Remove(A);
        action.Call();
        action.Add(A);
        action.Call();

        // The first Call gives "b". A added again goes after B, so the second Call gives "ba".
        Assert.Equal("bba", calls);
    }

    [Fact]
    public void ArgumentsReachEveryCallback()
    {
        FastAction<int, string, bool> action = new FastAction<int, string, bool>();
        Action<int, string, bool> first = (n, s, b) => calls += n + s + b;
        action.Add(first);
        action.Add((n, s, b) => calls += "|" + s);
        action.Add(first);

        action.Call(1, "x", true);

        Assert.Equal("1xTrue|x", calls);
    }
}
