#!/bin/sh
# Stand-in for the Aspire dashboard, the program that the supervisor starts: not the dashboard itself.
# It says that it is running and stays up until it is stopped.
echo "Aspire dashboard stand-in: running (pid $$)"
trap 'echo "Aspire dashboard stand-in: stopped"; exit 0' TERM INT
while :; do sleep 1; done
