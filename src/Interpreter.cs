/*
 * Parses an action string such as "flag[met]goto[intro|2]" into name and parameter pairs and calls
 * the matching handler in a DialogueProcessorBasic's actions table, logging names it does not
 * know. Commands run in the order written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BrabeRa.Dialogue;

public class Interpreter
{
    //we won't be using expressions right now
    public class Expression
    {
        public MethodInfo method;
        public object[] args;

        public Expression(MethodInfo method, object[] args)
        {
            this.method = method;
            this.args = args;
        }
    }

    public class ExpressionStrings
    {
        public string methodName;
        public string parameters;

        private char openBracket = '[', closeBracket = ']';

        /// <summary>
        /// "goto[intro|2", whose closing bracket was already split off, gives methodName "goto" and
        /// parameters "intro|2"; text with no '[' has no second part and throws.
        /// </summary>
        public ExpressionStrings(string exp)
        {
            var parts = exp.TrimEnd(closeBracket).Split(openBracket);
            methodName = parts[0].Trim();
            parameters = parts[1].Trim();
        }
    }

    public static void Run(DialogueProcessorBase context, string text)
    {
        var tempContext = context as DialogueProcessorBasic;

        text = text.Trim();
        if (text == string.Empty) return;

        Debug.Log(text);

        List<ExpressionStrings> expressions = new List<ExpressionStrings>();

        // Splitting on ']' leaves a trailing piece after the last command, which the loop bound
        // skips; text after the final ']' is dropped.
        var strings = text.Split(']');
        //parse commands into strings first
        for (int i = 0; i < strings.Length - 1; i++)//last string is an empty                 
        {
            expressions.Add(new ExpressionStrings(strings[i]));
        }

        //process into commands list
        for (int i = 0; i < expressions.Count; i++)
        {
            //if the actions dictionary contains the action, run it
            if (tempContext.actions.ContainsKey(expressions[i].methodName))
            {
                tempContext.actions[expressions[i].methodName](expressions[i].parameters);                
            }
            else
            {
                Debug.Log("Action " + expressions[i].methodName +" not found");
            }
        }
    }
}
